/*
 * Maps the crm.Price table: one price per pricelist and product pair, with its quantity and
 * special tax rate, indexed on both foreign keys for lookups from either side.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("Price", Schema = "crm")]
    [Index(nameof(Pricelist), Name = "IX_Price_Pricelist")]
    [Index(nameof(Product), Name = "IX_Price_Product")]
    public class Price
    {
        [Key]
        public Guid ID { get; set; }
        public Guid? Pricelist { get; set; }
        public Guid? Product { get; set; }
        /// <summary>
        /// The property cannot be named Price inside the Price class, so it is Price1, and the
        /// column name is set to match.
        /// </summary>
        [Column("Price1", TypeName = "money")]
        public decimal? Price1 { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? SpecialTaxPercent { get; set; }
        /// <summary>
        /// Three places after the point, matching OpportunityLine.Quantity.
        /// </summary>
        [Column(TypeName = "decimal(18, 3)")]
        public decimal? Quantity { get; set; }

        [ForeignKey(nameof(Pricelist))]
        [InverseProperty(nameof(Models.Pricelist.Prices))]
        public virtual Pricelist PricelistNavigation { get; set; }
        [ForeignKey(nameof(Product))]
        [InverseProperty(nameof(Models.Product.Prices))]
        public virtual Product ProductNavigation { get; set; }
    }
}
