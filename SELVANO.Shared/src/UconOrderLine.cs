/*
 * Maps one order line in crm.UconOrderLine, keyed by an order number string and a line number. The
 * line holds item, quantity, date, currency, amounts, text and unit name, all nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconOrderLine", Schema = "crm")]
public class UconOrderLine
{
    /// <summary>
    /// OrderNumber is varchar(20) text and carries Key together with LineNumber.
    /// </summary>
    [Key]
    [StringLength(20)]
    [Unicode(false)]
    public string OrderNumber { get; set; }

    /// <summary>
    /// Stored as decimal(18, 4), so a line number can hold a non-integer such as 1.5.
    /// </summary>
    [Key]
    [Column(TypeName = "decimal(18, 4)")]
    public decimal LineNumber { get; set; }

    [StringLength(20)]
    public string Item { get; set; }

    /// <summary>
    /// Whole numbers only, because the scale is zero.
    /// </summary>
    [Column(TypeName = "decimal(18, 0)")]
    public decimal? Qty { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Date { get; set; }

    [StringLength(3)]
    [Unicode(false)]
    public string Currency { get; set; }

    [Column(TypeName = "money")]
    public decimal? Total { get; set; }

    [Column(TypeName = "money")]
    public decimal? Discount { get; set; }

    [Column(TypeName = "decimal(18, 4)")]
    public decimal? DiscountPct { get; set; }

    [StringLength(60)]
    public string Text { get; set; }

    [StringLength(50)]
    public string UnitName { get; set; }

    [Column(TypeName = "money")]
    public decimal? Price { get; set; }

    /// <summary>
    /// Vat holds a money amount here, not a code.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal? Vat { get; set; }
}
