/*
 * Maps a row of crm.TrackOpportunityLine with the product, quantity and pricing figures of one
 * opportunity line, stamped with a TrackDate. Every amount is nullable, so a missing figure reads
 * back as null rather than zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("TrackOpportunityLine", Schema = "crm")]
public class TrackOpportunityLine
{
    [Key]
    public Guid ID { get; set; }

    /// <summary>
    /// OpportunityLine and Opportunity are bare Guid columns with no navigation properties.
    /// </summary>
    public Guid OpportunityLine { get; set; }

    public Guid Opportunity { get; set; }

    public Guid? Product { get; set; }

    [Column(TypeName = "money")]
    public decimal? UnitPrice { get; set; }

    /// <summary>
    /// The decimal(18, 0) type keeps no fractional digits, so a quantity of 2.5 cannot be stored as
    /// 2.5.
    /// </summary>
    [Column(TypeName = "decimal(18, 0)")]
    public decimal? Quantity { get; set; }

    [Column(TypeName = "money")]
    public decimal? Price { get; set; }

    [Column(TypeName = "money")]
    public decimal? Tax { get; set; }

    [Column(TypeName = "money")]
    public decimal? Discount { get; set; }

    [Column(TypeName = "money")]
    public decimal? PriceNet { get; set; }

    /// <summary>
    /// Four decimal places are kept, so 7.12345 is stored as 7.1235.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal? DiscountAsPercent { get; set; }

    [Column(TypeName = "money")]
    public decimal? UnitPriceOrigin { get; set; }

    /// <summary>
    /// The date type drops any time of day.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime TrackDate { get; set; }
}
