/*
 * Maps one line of a quote in crm.QuoteLine. It holds the product and price list the line draws
 * on, a quantity, and money amounts that each come paired with a Base counterpart, plus ordering,
 * period and delivery fields. Each foreign key is nullable and has a navigation to its row, and
 * QuoteNavigation is the inverse of Quote.QuoteLines.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// The index on Quote speeds up loading all lines of one quote.
    /// </summary>
    [Table("QuoteLine", Schema = "crm")]
    [Index(nameof(Quote), Name = "IX_QuoteLine_Quote")]
    public class QuoteLine
    {
        [Key]
        public Guid ID { get; set; }
        public Guid? Quote { get; set; }
        public Guid? Product { get; set; }
        public Guid? Pricelist { get; set; }
        /// <summary>
        /// money columns keep four decimal places, so an amount such as 12.34567 loses its last
        /// digit when saved.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? UnitPrice { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitPriceBase { get; set; }
        /// <summary>
        /// decimal(18, 3) keeps three decimal places and at most fifteen digits before the point,
        /// so 2.5 is stored as 2.500.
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
        /// Percentages use decimal(18, 4), so four decimal places are kept.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? DiscountAsPercent { get; set; }
        public Guid? ProductGroup { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? TaxPercent { get; set; }
        /// <summary>
        /// The column holds at most three characters.
        /// </summary>
        [StringLength(3)]
        public string Currency { get; set; }
        public int? EconLineNumber { get; set; }
        /// <summary>
        /// rankorder and alternative are non-nullable ints, so a new line has 0 in both unless they
        /// are set.
        /// </summary>
        public int rankorder { get; set; }
        public int alternative { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitPriceOrigin { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitPriceOriginBase { get; set; }
        [Column(TypeName = "date")]
        public DateTime? PeriodStart { get; set; }
        [Column(TypeName = "date")]
        public DateTime? PeriodEnd { get; set; }
        public int? Unit { get; set; }
        [StringLength(256)]
        public string Description { get; set; }
        [StringLength(2000)]
        public string LongDescription { get; set; }
        [Column(TypeName = "money")]
        public decimal? CostBase { get; set; }
        [Column(TypeName = "date")]
        public DateTime? DeliveryDate { get; set; }
        public bool Transferred { get; set; }
        public Guid? OpportunityLine { get; set; }
        /// <summary>
        /// nvarchar(max) stores Unicode text of any length, unlike the length-limited Description
        /// and LongDescription.
        /// </summary>
        [Column(TypeName = "nvarchar(max)")]
        public string ProductUdefInfo { get; set; }

        [ForeignKey("Pricelist")]
        [InverseProperty("QuoteLines")]
        public virtual Pricelist PricelistNavigation { get; set; }
        [ForeignKey("ProductGroup")]
        [InverseProperty("QuoteLines")]
        public virtual ProductGroup ProductGroupNavigation { get; set; }
        [ForeignKey("Product")]
        [InverseProperty("QuoteLines")]
        public virtual Product ProductNavigation { get; set; }
        [ForeignKey("Quote")]
        [InverseProperty("QuoteLines")]
        public virtual Quote QuoteNavigation { get; set; }
        [ForeignKey("Unit")]
        [InverseProperty("QuoteLines")]
        public virtual Unit UnitNavigation { get; set; }
    }
}
