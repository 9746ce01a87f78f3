/*
 * Maps crm.InfoPickProject: entries with text of up to 256 characters, an active flag and a count.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("InfoPickProject", Schema = "crm")]
    public class InfoPickProject
    {
        [Key]
        public Guid ID { get; set; }

        [Required]
        [StringLength(256)]
        public string Text { get; set; }

        /// <summary>
        /// IsActive starts false on a new object, while InfoPickCompany starts true.
        /// </summary>
        public bool IsActive { get; set; }

        public int Count { get; set; }
    }
}
