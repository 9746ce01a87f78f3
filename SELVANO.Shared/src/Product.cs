/*
 * Maps one product row of crm.Product for Entity Framework Core. It holds identity and description
 * text, stock and cost figures, three separate price and currency pairs, and optional links to a
 * product group and a unit. Products can be looked up by Identifier through a non-unique index.
 * The constructor sets the three back-reference collections to empty sets, so they are never null
 * on a new instance.
 */
#pragma warning disable IDE1006
#pragma warning disable CA2007
#pragma warning disable CA2255
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

/// <summary>
/// entity class to express Column definitions for Product entity
/// </summary>
[Table("Product", Schema = "crm")]
[Index("Identifier", Name = "IX_Product_Identifier")]
public class Product
{
    public Product()
    {
        OpportunityLines = new HashSet<OpportunityLine>();
        Prices = new HashSet<Price>();
        QuoteLines = new HashSet<QuoteLine>();
    }

    [Key]
    public Guid ID { get; set; }

    [StringLength(50)]
    public string Identifier { get; set; }

    [StringLength(256)]
    public string Description { get; set; }

    [StringLength(2000)]
    public string LongDescription { get; set; }

    public bool Active { get; set; }

    public Guid? ProductGroup { get; set; }

    [StringLength(50)]
    public string EconNumber { get; set; }

    [Column(TypeName = "decimal(18, 4)")]
    public decimal? EconInStock { get; set; }

    public bool CRMAvailable { get; set; }

    public int? Unit { get; set; }

    /// <summary>
    /// Price1 to Price3 each pair with the currency code of the same number; nothing here ties them
    /// together, so code that reads a price must take its matching currency itself.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal? Price1 { get; set; }

    [StringLength(3)]
    public string Currency1 { get; set; }

    [Column(TypeName = "money")]
    public decimal? Price2 { get; set; }

    [StringLength(3)]
    public string Currency2 { get; set; }

    [Column(TypeName = "money")]
    public decimal? Price3 { get; set; }

    [StringLength(3)]
    public string Currency3 { get; set; }

    [Column(TypeName = "money")]
    public decimal? CostBase { get; set; }

    public int? EconProductGroupNumber { get; set; }

    /// <summary>
    /// The attribute pins the column name to DocumentStoreID, so renaming the property does not
    /// rename the column.
    /// </summary>
    [Column("DocumentStoreID")]
    public Guid? DocumentStoreId { get; set; }

    [ForeignKey("ProductGroup")]
    [InverseProperty("Products")]
    public virtual ProductGroup ProductGroupNavigation { get; set; }

    /// <summary>
    /// Unit is a nullable int, so the referenced Unit entity has an int key and the link is
    /// optional.
    /// </summary>
    [ForeignKey("Unit")]
    [InverseProperty("Products")]
    public virtual Unit UnitNavigation { get; set; }

    [InverseProperty("ProductNavigation")]
    public virtual ICollection<OpportunityLine> OpportunityLines { get; set; }

    [InverseProperty("ProductNavigation")]
    public virtual ICollection<Price> Prices { get; set; }

    [InverseProperty("ProductNavigation")]
    public virtual ICollection<QuoteLine> QuoteLines { get; set; }
}
