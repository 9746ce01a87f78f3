/*
 * Maps crm.SequenceNumbers, pairing an area string with an int nextid per Guid-keyed row. No
 * length limit is set on area.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SequenceNumbers", Schema = "crm")]
    public partial class SequenceNumbers
    {
        [Key]
        public Guid ID { get; set; }
        public string? area { get; set; }
        public int nextid { get; set; }
    }
}
