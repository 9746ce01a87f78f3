/*
 * Maps an invoice header in crm.BCInvoice, keyed by its string Number, with nullable dates,
 * decimal amounts and text fields. Its BCInvoiceLine collection holds the lines.
 * BCInvoiceLine.InvoiceNumberNavigation is the reference side of that link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("BCInvoice", Schema = "crm")]
    public class BCInvoice
    {
        public BCInvoice()
        {
            // The line set starts empty, so lines can be added to a new invoice without a null
            // check.
            BCInvoiceLine = new HashSet<BCInvoiceLine>();
        }

        [Key]
        public string Number { get; set; }
        public string DebtorNumber { get; set; }
        public string DebtorName { get; set; }
        public string Heading { get; set; }
        public string Attention { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string Currency { get; set; }
        public bool? IsVatIncluded { get; set; }
        /// <summary>
        /// NetAmount, VatAmount, GrossAmount and Remainder are stored as given. This class computes
        /// none of them from the others or from the lines.
        /// </summary>
        public decimal? NetAmount { get; set; }
        public decimal? VatAmount { get; set; }
        public decimal? GrossAmount { get; set; }
        public decimal? Remainder { get; set; }
        public string TextLine1 { get; set; }
        public string TextLine2 { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }
        public string Aux { get; set; }

        /// <summary>
        /// This collection has neither ForeignKey nor InverseProperty, unlike the crm activity
        /// models.
        /// </summary>
        public virtual ICollection<BCInvoiceLine> BCInvoiceLine { get; set; }
    }
}
