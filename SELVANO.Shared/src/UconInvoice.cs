/*
 * Maps the header of an invoice in crm.UconInvoice, keyed by an integer invoice number. The header
 * holds the account, delivery address, dates, discount, amounts and references. Its lines sit in
 * UconInvoiceLine, and the two are tied by the InvoiceNumberNavigation property on the line
 * together with the collection here. Neither Account nor DeliveryAccount may be null, while every
 * date and amount is nullable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconInvoice", Schema = "crm")]
public class UconInvoice
{
    [Key]
    public int InvoiceNumber { get; set; }

    /// <summary>
    /// Required and Unicode(false) together make this a non-null varchar(20). DeliveryAccount below
    /// follows the same rule.
    /// </summary>
    [Required]
    [StringLength(20)]
    [Unicode(false)]
    public string Account { get; set; }

    [Required]
    [StringLength(20)]
    [Unicode(false)]
    public string DeliveryAccount { get; set; }

    [StringLength(3)]
    [Unicode(false)]
    public string Currency { get; set; }

    /// <summary>
    /// The SQL datetime type only holds dates from the year 1753 on and rounds times to steps of
    /// about three milliseconds.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? Date { get; set; }

    [Column(TypeName = "money")]
    public decimal? DB { get; set; }

    [StringLength(80)]
    public string DeliveryAddress1 { get; set; }

    [StringLength(80)]
    public string DeliveryAddress2 { get; set; }

    [StringLength(80)]
    public string DeliveryAddress3 { get; set; }

    [StringLength(12)]
    [Unicode(false)]
    public string DeliveryZipCode { get; set; }

    [StringLength(80)]
    public string DeliveryCity { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string DeliveryCountry { get; set; }

    [StringLength(255)]
    public string DeliveryName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DueDate { get; set; }

    [Column(TypeName = "money")]
    public decimal? EndDiscount { get; set; }

    /// <summary>
    /// Four decimal places are kept, separate from the EndDiscount money amount above.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal? EndDiscountPct { get; set; }

    [Column(TypeName = "money")]
    public decimal? NetAmount { get; set; }

    [StringLength(20)]
    public string OurRef { get; set; }

    [StringLength(20)]
    public string YourRef { get; set; }

    [StringLength(10)]
    public string Payment { get; set; }

    /// <summary>
    /// Remark allows up to 300 characters, longer than any other text column on the invoice.
    /// </summary>
    [StringLength(300)]
    public string Remark { get; set; }

    [Column(TypeName = "money")]
    public decimal? TotalAmount { get; set; }

    [Column(TypeName = "money")]
    public decimal? VatAmount { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string Employee { get; set; }

    /// <summary>
    /// The collection starts as an empty HashSet, so lines can be added to a new invoice right
    /// away. InverseProperty pairs it with UconInvoiceLine.InvoiceNumberNavigation, which keeps EF
    /// from creating a second relationship.
    /// </summary>
    [InverseProperty("InvoiceNumberNavigation")]
    public virtual ICollection<UconInvoiceLine> UconInvoiceLine { get; set; } = new HashSet<UconInvoiceLine>();
}
