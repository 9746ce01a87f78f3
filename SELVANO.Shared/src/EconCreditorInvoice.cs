/*
 * Maps crm.EconCreditorInvoice, one invoice keyed by its integer Number, with header, creditor,
 * date and amount fields. It owns its lines through EconCreditorInvoiceLine. Each line points back
 * via InvoiceNumber, and the paired InverseProperty attributes make EF treat both ends as one
 * relationship.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconCreditorInvoice", Schema = "crm")]
    public class EconCreditorInvoice
    {
        public EconCreditorInvoice()
        {
            // Initialized so that lines can be added to a new invoice before EF loads any.
            EconCreditorInvoiceLine = new HashSet<EconCreditorInvoiceLine>();
        }

        [Key]
        public int Number { get; set; }
        [StringLength(100)]
        public string? Heading { get; set; }
        [StringLength(100)]
        public string? Attention { get; set; }
        /// <summary>
        /// Stored as non-Unicode text of up to 50 characters. No relationship to EconCurrency is
        /// declared here.
        /// </summary>
        [StringLength(50)]
        [Unicode(false)]
        public string? Currency { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? InvoiceDate { get; set; }
        [StringLength(50)]
        [Unicode(false)]
        public string? CreditorNumber { get; set; }
        [StringLength(80)]
        public string? CreditorName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// Nullable money columns, so an absent amount is null rather than zero. Values keep four
        /// decimal places, so finer fractions are not preserved.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? GrossAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? VatAmount { get; set; }
        public bool? IsVatIncluded { get; set; }
        [Column(TypeName = "money")]
        public decimal? Remainder { get; set; }
        [StringLength(100)]
        public string? TextLine1 { get; set; }
        [StringLength(100)]
        public string? TextLine2 { get; set; }
        [StringLength(100)]
        public string? OurReference { get; set; }
        [StringLength(100)]
        public string? YourReference { get; set; }

        [InverseProperty(nameof(SELVANO.Shared.Models.EconCreditorInvoiceLine.InvoiceNumberNavigation))]
        public virtual ICollection<EconCreditorInvoiceLine> EconCreditorInvoiceLine { get; set; }
    }
}
