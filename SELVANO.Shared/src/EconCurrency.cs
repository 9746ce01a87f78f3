/*
 * Maps crm.EconCurrency, whose only column is its key: a currency Code of up to five characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconCurrency", Schema = "crm")]
    public class EconCurrency
    {
        [Key]
        [StringLength(5)]
        public string Code { get; set; }
    }
}
