/*
 * Maps one price list row of the crm schema's Pricelist table for Entity Framework Core. It holds
 * the row's own columns, two optional references (company and currency) and four collections of
 * rows that point back at it. The constructor sets each collection to an empty HashSet, so a new,
 * unsaved price list can take related items at once, and EF Core adds loaded rows into those same
 * sets.
 */
#pragma warning disable IDE1006
#pragma warning disable CA2007
#pragma warning disable CA2255
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SELVANO.Shared.Models;

/// <summary>
/// entity class to express Column definitions for Pricelist entity
/// </summary>
[Table("Pricelist", Schema = "crm")]
public class Pricelist
{
    public Pricelist()
    {
        OpportunityLines = new HashSet<OpportunityLine>();
        Prices = new HashSet<Price>();
        QuoteLines = new HashSet<QuoteLine>();
        Opportunities = new HashSet<Opportunity>();
    }

    [Key]
    public Guid ID { get; set; }

    [Required]
    [StringLength(50)]
    public string Description { get; set; }

    /// <summary>
    /// The date column type keeps no time of day, so a StartDate set to 14:30 on some day reads
    /// back at midnight of that day; EndDate behaves the same.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime? StartDate { get; set; }

    [Column(TypeName = "date")]
    public DateTime? EndDate { get; set; }

    public bool Active { get; set; }

    [StringLength(3)]
    public string Currency { get; set; }

    [StringLength(24)]
    public string Identifier { get; set; }

    public int? EconomicNo { get; set; }

    public Guid? Company { get; set; }

    public bool? IsPriceGroupList { get; set; }

    [Column(TypeName = "decimal(18, 4)")]
    public decimal? TaxPercent { get; set; }

    /// <summary>
    /// Company is a nullable Guid, so this relationship is optional and a price list may exist
    /// without a company.
    /// </summary>
    [ForeignKey("Company")]
    [InverseProperty("Pricelists")]
    public virtual Company CompanyNavigation { get; set; }

    /// <summary>
    /// The three-character Currency string is itself the foreign key, so it must match the key of
    /// an existing Currency row when set.
    /// </summary>
    [ForeignKey("Currency")]
    [InverseProperty("Pricelists")]
    public virtual Currency CurrencyNavigation { get; set; }

    [InverseProperty("PricelistNavigation")]
    public virtual ICollection<Opportunity> Opportunities { get; set; }

    [InverseProperty("PricelistNavigation")]
    public virtual ICollection<OpportunityLine> OpportunityLines { get; set; }

    [InverseProperty("PricelistNavigation")]
    public virtual ICollection<Price> Prices { get; set; }

    [InverseProperty("PricelistNavigation")]
    public virtual ICollection<QuoteLine> QuoteLines { get; set; }
}
