/*
 * Maps the crm.Currency table: a currency code of at most three characters, a base flag, a rate
 * and when it was last reviewed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("Currency", Schema = "crm")]
public partial class Currency
{
    /// <summary>
    /// A member cannot share its class's name, so the property is Currency1 and the Column
    /// attribute maps it back to Currency.
    /// </summary>
    [Key]
    [Column("Currency")]
    [StringLength(3)]
    public string Currency1 { get; set; } = null!;

    public bool IsBase { get; set; }

    /// <summary>
    /// Three decimal places are kept, so a rate of 7.4567 is stored as 7.457.
    /// </summary>
    [Column(TypeName = "decimal(18, 3)")]
    public decimal Rate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Reviewed { get; set; }

    [InverseProperty("CurrencyNavigation")]
    public virtual ICollection<Opportunity> Opportunities { get; set; } = new HashSet<Opportunity>();

    [InverseProperty("CurrencyNavigation")]
    public virtual ICollection<Pricelist> Pricelists { get; set; } = new HashSet<Pricelist>();
}
