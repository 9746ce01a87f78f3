/*
 * Maps crm.EconDebtorGroup, keyed by its integer Number, with an optional Name of up to 255
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconDebtorGroup", Schema = "crm")]
    public class EconDebtorGroup
    {
        [Key]
        public int Number { get; set; }
        [StringLength(255)]
        public string? Name { get; set; }
    }
}
