/*
 * Maps the crm.OpportunityLine table, one row per line of an opportunity, holding product,
 * pricelist, amounts, dates and status flags. Its Opportunity column is the only non-nullable
 * reference, so every line belongs to exactly one opportunity, reached through
 * OpportunityNavigation and listed in Opportunity.OpportunityLines. The amounts are plain stored
 * values; the class computes none of them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// The index on Opportunity speeds loading all lines of one opportunity, the common query for
    /// this table.
    /// </summary>
    [Table("OpportunityLine", Schema = "crm")]
    [Index(nameof(Opportunity), Name = "IX_OpportunityLine_Opportunity")]
    public class OpportunityLine
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// A non-nullable Guid makes this relationship required: if left unset it holds Guid.Empty,
        /// which matches no opportunity.
        /// </summary>
        public Guid Opportunity { get; set; }
        public Guid? Product { get; set; }
        public Guid? Pricelist { get; set; }
        /// <summary>
        /// None of UnitPrice, Quantity, Discount, Tax or PriceNet is derived from the others here,
        /// so a line with UnitPrice 10 and Quantity 2 keeps whatever Price was written.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? UnitPrice { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitPriceBase { get; set; }
        /// <summary>
        /// decimal(18, 3) allows fractional quantities with three places after the point, such as
        /// 2.125.
        /// </summary>
        [Column(TypeName = "decimal(18, 3)")]
        public decimal? Quantity { get; set; }
        [Column(TypeName = "money")]
        public decimal? Price { get; set; }
        [Column(TypeName = "money")]
        public decimal? PriceBase { get; set; }
        [Column(TypeName = "money")]
        public decimal? Tax { get; set; }
        [Column(TypeName = "money")]
        public decimal? TaxBase { get; set; }
        [Column(TypeName = "money")]
        public decimal? Discount { get; set; }
        [Column(TypeName = "money")]
        public decimal? DiscountBase { get; set; }
        [Column(TypeName = "money")]
        public decimal? PriceNet { get; set; }
        [Column(TypeName = "money")]
        public decimal? PriceNetBase { get; set; }
        /// <summary>
        /// The percentage columns keep four places, while the money columns use the SQL money type.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? DiscountAsPercent { get; set; }
        public Guid? ProductGroup { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitPriceOrigin { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitPriceOriginBase { get; set; }
        /// <summary>
        /// Unlike Opportunity.Currency, this three-character code has no navigation, so EF declares
        /// no relationship for it.
        /// </summary>
        [StringLength(3)]
        public string Currency { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? TaxPercent { get; set; }
        [Column(TypeName = "date")]
        public DateTime? PeriodStart { get; set; }
        [Column(TypeName = "date")]
        public DateTime? PeriodEnd { get; set; }
        public int? Unit { get; set; }
        public int? EconLineNumber { get; set; }
        /// <summary>
        /// Rankorder and Alternative are non-nullable, so a new line gets 0 for both unless set.
        /// </summary>
        public int Rankorder { get; set; }
        public int Alternative { get; set; }
        [StringLength(255)]
        public string Description { get; set; }
        [StringLength(2000)]
        public string LongDescription { get; set; }
        [Column(TypeName = "money")]
        public decimal? CostBase { get; set; }
        [Column(TypeName = "date")]
        public DateTime? DeliveryDate { get; set; }
        [Column(TypeName = "date")]
        public DateTime? InvoiceDate { get; set; }
        [Column(TypeName = "date")]
        public DateTime? CloseDate { get; set; }
        /// <summary>
        /// These flags are non-nullable and start as false on a new line.
        /// </summary>
        public bool Transferred { get; set; }
        public bool Closed { get; set; }
        public bool Lost { get; set; }
        /// <summary>
        /// nvarchar(max) lifts the length limit that the other text columns carry.
        /// </summary>
        [Column(TypeName = "nvarchar(max)")]
        public string ProductUdefInfo { get; set; }

        [ForeignKey(nameof(Opportunity))]
        [InverseProperty(nameof(Models.Opportunity.OpportunityLines))]
        public virtual Opportunity OpportunityNavigation { get; set; }
        [ForeignKey(nameof(Pricelist))]
        [InverseProperty(nameof(Models.Pricelist.OpportunityLines))]
        public virtual Pricelist PricelistNavigation { get; set; }
        [ForeignKey(nameof(ProductGroup))]
        [InverseProperty(nameof(Models.ProductGroup.OpportunityLines))]
        public virtual ProductGroup ProductGroupNavigation { get; set; }
        [ForeignKey(nameof(Product))]
        [InverseProperty(nameof(Models.Product.OpportunityLines))]
        public virtual Product ProductNavigation { get; set; }
        [ForeignKey(nameof(Unit))]
        [InverseProperty(nameof(Models.Unit.OpportunityLines))]
        public virtual Unit UnitNavigation { get; set; }
    }
}
