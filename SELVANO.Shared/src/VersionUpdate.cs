/*
 * Maps a build record with an integer key, required build number and build id strings of at most
 * 30 and 10 characters, and build and update times stored as SQL datetime.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public class VersionUpdate
    {
        [Key]
        public int Id { get; set; }
        [Required]
        [StringLength(30)]
        public string BuildNumber { get; set; }
        [Required]
        [StringLength(10)]
        public string BuildId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime BuildDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime UpdateDate { get; set; }
    }
}
