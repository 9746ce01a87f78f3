/*
 * Maps crm.EconEmployee, keyed by its integer Number, with an optional Name of up to 256
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconEmployee", Schema = "crm")]
    public class EconEmployee
    {
        [Key]
        public int Number { get; set; }
        [StringLength(256)]
        public string? Name { get; set; }
    }
}
