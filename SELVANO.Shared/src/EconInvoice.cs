/*
 * Maps crm.EconInvoice, a debtor invoice keyed by its integer Number. It has the same header and
 * amount fields as EconCreditorInvoice, but with debtor columns and 256-character text limits. Its
 * lines live in EconInvoiceLines and are linked back through each line's InvoiceNumber and
 * InvoiceNumberNavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconInvoice", Schema = "crm")]
    public class EconInvoice
    {
        public EconInvoice()
        {
            // Set to an empty HashSet so that lines can be added to a new invoice before it is
            // saved.
            EconInvoiceLines = new HashSet<EconInvoiceLine>();
        }

        [Key]
        public int Number { get; set; }
        [StringLength(256)]
        public string? Heading { get; set; }
        [StringLength(256)]
        public string? Attention { get; set; }
        [StringLength(50)]
        public string? Currency { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? InvoiceDate { get; set; }
        [StringLength(50)]
        public string? DebtorNumber { get; set; }
        [StringLength(256)]
        public string? DebtorName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// Nullable money columns, so an absent amount is null rather than zero. Values keep four
        /// decimal places.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? GrossAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? VatAmount { get; set; }
        /// <summary>
        /// Nullable, so unknown is a third state beside true and false.
        /// </summary>
        public bool? IsVatIncluded { get; set; }
        [Column(TypeName = "money")]
        public decimal? Remainder { get; set; }
        [StringLength(256)]
        public string? TextLine1 { get; set; }
        [StringLength(256)]
        public string? TextLine2 { get; set; }
        [StringLength(256)]
        public string? OurReference { get; set; }
        [StringLength(256)]
        public string? YourReference { get; set; }

        [InverseProperty(nameof(EconInvoiceLine.InvoiceNumberNavigation))]
        public virtual ICollection<EconInvoiceLine> EconInvoiceLines { get; set; }
    }
}
