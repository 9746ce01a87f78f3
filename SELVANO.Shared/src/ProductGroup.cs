/*
 * Maps one product group of crm.ProductGroup for Entity Framework Core, with a name, a
 * description, a HasBudget flag and four collections of rows that refer to the group: opportunity
 * lines, products, quote lines and sales budgets. The constructor sets each collection to an empty
 * HashSet, so they can be filled or enumerated before anything is loaded.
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
/// entity class to express Column definitions for ProductGroup entity
/// </summary>
[Table("ProductGroup", Schema = "crm")]
public class ProductGroup
{
    public ProductGroup()
    {
        OpportunityLines = new HashSet<OpportunityLine>();
        Products = new HashSet<Product>();
        QuoteLines = new HashSet<QuoteLine>();
        SalesBudgets = new HashSet<SalesBudget>();
    }

    [Key]
    public Guid ID { get; set; }

    [StringLength(50)]
    public string GroupName { get; set; }

    [StringLength(255)]
    public string Description { get; set; }

    public bool HasBudget { get; set; }

    [InverseProperty("ProductGroupNavigation")]
    public virtual ICollection<OpportunityLine> OpportunityLines { get; set; }

    /// <summary>
    /// Paired with Product.ProductGroupNavigation, whose foreign key is Product.ProductGroup; a
    /// product with a null ProductGroup appears in no group's set.
    /// </summary>
    [InverseProperty("ProductGroupNavigation")]
    public virtual ICollection<Product> Products { get; set; }

    [InverseProperty("ProductGroupNavigation")]
    public virtual ICollection<QuoteLine> QuoteLines { get; set; }

    [InverseProperty("ProductGroupNavigation")]
    public virtual ICollection<SalesBudget> SalesBudgets { get; set; }
}
