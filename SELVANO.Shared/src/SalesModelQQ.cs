/*
 * Maps crm.SalesModelQQ rows: a required question text of up to 255 characters, plus a ShowIndex
 * integer that callers can sort on.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SalesModelQQ", Schema = "crm")]
    public partial class SalesModelQQ
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(255)]
        public string Question { get; set; } = null!;
        public int ShowIndex { get; set; }
    }
}
