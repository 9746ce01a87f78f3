/*
 * Maps one invoice line in crm.BCInvoiceLine, identified by its invoice number and line number,
 * with nullable product, quantity, price, discount and delivery fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("BCInvoiceLine", Schema = "crm")]
    public class BCInvoiceLine
    {
        /// <summary>
        /// InvoiceNumber and LineNumber are both marked Key. A line number repeats only across
        /// different invoices.
        /// </summary>
        [Key]
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// LineNumber is a decimal, not an integer.
        /// </summary>
        [Key]
        public decimal LineNumber { get; set; }
        public string ProductNumber { get; set; }
        public string Product { get; set; }
        public decimal? Quantity { get; set; }
        public string UnitName { get; set; }
        public decimal? UnitNetPrice { get; set; }
        public decimal? TotalNetAmount { get; set; }
        public decimal? Discount { get; set; }
        public decimal? DiscountAsPercent { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string Department { get; set; }
        public string Description { get; set; }
        public string Aux { get; set; }

        /// <summary>
        /// No ForeignKey attribute is present, so linking this navigation through InvoiceNumber is
        /// left to EF Core's configuration.
        /// </summary>
        public virtual BCInvoice InvoiceNumberNavigation { get; set; }
    }
}
