/*
 * Maps an order header in crm.UconOrder, keyed by an integer order number. The header holds the
 * account, currency, dates, delivery address, discounts, totals, references and remark. Account
 * and Created are the only non-null columns besides the key. No navigation to order lines is
 * declared, so loading an order brings no lines with it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconOrder", Schema = "crm")]
public class UconOrder
{
    [Key]
    public int OrderNumber { get; set; }

    /// <summary>
    /// Must be set: the column is a non-null varchar(20).
    /// </summary>
    [Required]
    [StringLength(20)]
    [Unicode(false)]
    public string Account { get; set; }

    [StringLength(3)]
    [Unicode(false)]
    public string Currency { get; set; }

    /// <summary>
    /// Created is a non-nullable DateTime on a SQL datetime column. A value left at
    /// default(DateTime) falls below datetime's lower bound in 1753, so Created must be set before
    /// the row is saved.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime Created { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DeliveryDate { get; set; }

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

    /// <summary>
    /// The delivery country is stored as a non-Unicode name of up to 50 characters.
    /// </summary>
    [StringLength(50)]
    [Unicode(false)]
    public string DeliveryCountryName { get; set; }

    [StringLength(255)]
    public string DeliveryName { get; set; }

    [Column(TypeName = "money")]
    public decimal? Discount { get; set; }

    /// <summary>
    /// Four decimal places, kept apart from the Discount money amount.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal? EndDiscountPct { get; set; }

    /// <summary>
    /// TotalBeforeVAT, VatAmount and OrderTotal are separate stored columns, and nothing here
    /// derives one from the others.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal? TotalBeforeVAT { get; set; }

    [Column(TypeName = "money")]
    public decimal? OrderTotal { get; set; }

    [StringLength(20)]
    public string OurRef { get; set; }

    [StringLength(20)]
    public string YourRef { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string Employee { get; set; }

    [StringLength(300)]
    public string Remark { get; set; }

    [Column(TypeName = "money")]
    public decimal? VatAmount { get; set; }

    /// <summary>
    /// DueDate and InvoiceDate are nullable, so an order can exist with neither set.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? DueDate { get; set; }

    [Column(TypeName = "money")]
    public decimal? SalesValue { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? InvoiceDate { get; set; }
}
