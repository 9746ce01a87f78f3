/*
 * Maps crm.EconCreditorInvoiceLine, one line of a creditor invoice with product, quantity, pricing
 * and discount fields. InvoiceNumber is both part of the key and the foreign key to
 * EconCreditorInvoice, reached through InvoiceNumberNavigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconCreditorInvoiceLine", Schema = "crm")]
    public class EconCreditorInvoiceLine
    {
        /// <summary>
        /// Number and InvoiceNumber both carry [Key], so the key is the pair, and the same Number
        /// can recur on different invoices.
        /// </summary>
        [Key]
        public int Number { get; set; }
        [Key]
        public int InvoiceNumber { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DeliveryDate { get; set; }
        [StringLength(50)]
        public string? Department { get; set; }
        [StringLength(100)]
        public string? Description { get; set; }
        /// <summary>
        /// decimal(18, 0) keeps no fractional digits, so a discount or quantity of 12.5 cannot be
        /// stored exactly.
        /// </summary>
        [Column(TypeName = "decimal(18, 0)")]
        public decimal? DiscountAsPercent { get; set; }
        [StringLength(100)]
        public string? Product { get; set; }
        [Column(TypeName = "decimal(18, 0)")]
        public decimal? Quantity { get; set; }
        [Column(TypeName = "money")]
        public decimal? TotalNetAmount { get; set; }
        [StringLength(50)]
        public string? UnitName { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitGrossPrice { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitNetPrice { get; set; }
        [StringLength(100)]
        public string? ProductNumber { get; set; }

        [ForeignKey(nameof(InvoiceNumber))]
        [InverseProperty(nameof(EconCreditorInvoice.EconCreditorInvoiceLine))]
        public virtual EconCreditorInvoice InvoiceNumberNavigation { get; set; }
    }
}
