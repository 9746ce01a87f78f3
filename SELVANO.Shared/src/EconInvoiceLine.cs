/*
 * Maps crm.EconInvoiceLine, one line of an EconInvoice with product, quantity, pricing and
 * discount fields. InvoiceNumber is both part of the key and the foreign key behind
 * InvoiceNumberNavigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconInvoiceLine", Schema = "crm")]
    public class EconInvoiceLine
    {
        /// <summary>
        /// Both Number and InvoiceNumber carry [Key], which makes the pair the row key. A line
        /// Number of 1 can therefore exist on every invoice.
        /// </summary>
        [Key]
        public int Number { get; set; }
        [Key]
        public int InvoiceNumber { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DeliveryDate { get; set; }
        [StringLength(256)]
        public string? Department { get; set; }
        [StringLength(256)]
        public string? Description { get; set; }
        [Column(TypeName = "decimal(18, 0)")]
        public decimal? DiscountAsPercent { get; set; }
        [StringLength(256)]
        public string? Product { get; set; }
        /// <summary>
        /// decimal(18, 0) drops fractions, so a Quantity of 2.5 cannot be stored exactly, while the
        /// price columns use money.
        /// </summary>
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
        [InverseProperty(nameof(EconInvoice.EconInvoiceLines))]
        public virtual EconInvoice InvoiceNumberNavigation { get; set; }
    }
}
