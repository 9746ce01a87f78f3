/*
 * Maps a row of crm.Report. Names, descriptions and categories are each held twice, once per _us
 * and _da suffix, beside an optional Parameters string, a required Roles string and the Chart and
 * Favorite flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Report", Schema = "crm")]
    public partial class Report
    {
        /// <summary>
        /// The key is a string of at most 12 characters, which EF Core does not generate, so it
        /// must be set before insert.
        /// </summary>
        [Key]
        [StringLength(12)]
        public string ID { get; set; } = null!;
        [Required]
        [StringLength(50)]
        public string Name_us { get; set; } = null!;
        [Required]
        [StringLength(50)]
        public string Name_da { get; set; } = null!;
        [StringLength(256)]
        public string? Description_us { get; set; }
        [StringLength(256)]
        public string? Description_da { get; set; }
        [Required]
        [StringLength(50)]
        public string Category_us { get; set; } = null!;
        [Required]
        [StringLength(50)]
        public string Category_da { get; set; } = null!;
        [StringLength(255)]
        public string? Parameters { get; set; }
        [Required]
        [StringLength(255)]
        public string Roles { get; set; } = null!;
        public bool Chart { get; set; }
        public bool Favorite { get; set; }
    }
}
