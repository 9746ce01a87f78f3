/*
 * Maps crm.EconCreditorGroup, keyed by its integer Number. Name is stored as non-Unicode text of
 * up to 255 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconCreditorGroup", Schema = "crm")]
    public class EconCreditorGroup
    {
        [Key]
        public int Number { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? Name { get; set; }
    }
}
