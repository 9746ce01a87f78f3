/*
 * Maps one invoice line in crm.UconInvoiceLine. InvoiceNumber also acts as the foreign key to the
 * parent UconInvoice. All amounts and the date are nullable. Currency is a money value, separate
 * from the CurrencyCode text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconInvoiceLine", Schema = "crm")]
public class UconInvoiceLine
{
    [Key]
    public int InvoiceNumber { get; set; }

    [Key]
    public int LineNumber { get; set; }

    [Column(TypeName = "money")]
    public decimal? CostValue { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Date { get; set; }

    [Column(TypeName = "decimal(18, 4)")]
    public decimal? DiscountPct { get; set; }

    [StringLength(20)]
    public string Item { get; set; }

    [Column(TypeName = "money")]
    public decimal? Price { get; set; }

    /// <summary>
    /// The decimal(18, 0) type holds whole numbers only.
    /// </summary>
    [Column(TypeName = "decimal(18, 0)")]
    public decimal? Qty { get; set; }

    [Column(TypeName = "money")]
    public decimal? Amount { get; set; }

    [Column(TypeName = "money")]
    public decimal? Currency { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string CurrencyCode { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string Vat { get; set; }

    [StringLength(60)]
    public string Text { get; set; }

    /// <summary>
    /// ForeignKey names the InvoiceNumber property as the key value, and InverseProperty links this
    /// navigation to the UconInvoiceLine collection on the invoice.
    /// </summary>
    [ForeignKey("InvoiceNumber")]
    [InverseProperty("UconInvoiceLine")]
    public virtual UconInvoice InvoiceNumberNavigation { get; set; }
}
