/*
 * Maps crm.EconDeliveryLocation, an address tied to a debtor by its required DebtorNumber string
 * rather than by a declared foreign key. The row is keyed by a Guid ID, which is separate from the
 * integer econId and econNumber values it also stores.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconDeliveryLocation", Schema = "crm")]
    public class EconDeliveryLocation
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(50)]
        public string DebtorNumber { get; set; } = null!;
        public int econId { get; set; }
        public int econNumber { get; set; }
        [StringLength(255)]
        public string? Address { get; set; }
        [StringLength(80)]
        public string? City { get; set; }
        [StringLength(12)]
        public string? Zip { get; set; }
        [StringLength(255)]
        public string? CountryName { get; set; }
        [StringLength(80)]
        public string? County { get; set; }
        [StringLength(60)]
        public string? externalId { get; set; }
        /// <summary>
        /// A non-nullable bool, so it is false unless it is set.
        /// </summary>
        public bool IsAccessible { get; set; }
        [StringLength(255)]
        public string? TermsOfDelivery { get; set; }
    }
}
