/*
 * Maps crm.InfoPickCompany: entries with text of up to 256 characters, a count and an active flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("InfoPickCompany", Schema = "crm")]
    public class InfoPickCompany
    {
        [Key]
        public Guid ID { get; set; }

        [Required]
        [StringLength(256)]
        public string Text { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// New objects start active, unlike the other InfoPick classes, whose IsActive starts
        /// false.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }
}
