/*
 * Maps crm.EconProductGroup, keyed by its integer Number, with an optional Name of up to 256
 * characters stored as Unicode text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconProductGroup", Schema = "crm")]
    public class EconProductGroup
    {
        [Key]
        public int Number { get; set; }
        [StringLength(256)]
        public string? Name { get; set; }
    }
}
