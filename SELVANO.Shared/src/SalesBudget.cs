/*
 * Maps crm.SalesBudget: a budget and budget base amount for one product group, owner employee and
 * date, optionally narrowed to a company. A unique index over those four columns makes the
 * database reject a second row with the same values, so changes must update the existing row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("SalesBudget", Schema = "crm")]
    [Index(nameof(ProductGroup), nameof(Owner), nameof(BudgetDate), nameof(Company), Name = "IX_SalesBudgetUnique", IsUnique = true)]
    public partial class SalesBudget
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// Stored as SQL date, so any time of day is dropped, and two values on the same day count
        /// as equal for the unique index.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime BudgetDate { get; set; }
        public Guid ProductGroup { get; set; }
        public Guid Owner { get; set; }
        [Column(TypeName = "money")]
        public decimal? Budget { get; set; }
        [Column(TypeName = "money")]
        public decimal? BudgetBase { get; set; }
        public Guid? Company { get; set; }

        [ForeignKey("Company")]
        [InverseProperty("SalesBudgets")]
        public virtual Company? CompanyNavigation { get; set; }
        [ForeignKey("Owner")]
        [InverseProperty("SalesBudgets")]
        public virtual Employee OwnerNavigation { get; set; } = null!;
        [ForeignKey("ProductGroup")]
        [InverseProperty("SalesBudgets")]
        public virtual ProductGroup ProductGroupNavigation { get; set; } = null!;
    }
}
