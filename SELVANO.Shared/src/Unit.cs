/*
 * Maps rows of the crm.Unit table to an entity with an integer key, a required name of at most 20
 * characters, and collections of the opportunity lines, products and quote lines that point back
 * to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Unit", Schema = "crm")]
    public class Unit
    {
        /// <summary>
        /// Each collection starts as an empty HashSet, so related rows can be added to a new Unit
        /// without a null check.
        /// </summary>
        public Unit()
        {
            OpportunityLines = new HashSet<OpportunityLine>();
            Products = new HashSet<Product>();
            QuoteLines = new HashSet<QuoteLine>();
        }

        [Key]
        public int ID { get; set; }
        [Required]
        [StringLength(20)]
        public string Name { get; set; }

        /// <summary>
        /// Ties this collection to the UnitNavigation property on the other entity, so Entity
        /// Framework treats both ends as one relationship.
        /// </summary>
        [InverseProperty("UnitNavigation")]
        public virtual ICollection<OpportunityLine> OpportunityLines { get; set; }
        [InverseProperty("UnitNavigation")]
        public virtual ICollection<Product> Products { get; set; }
        [InverseProperty("UnitNavigation")]
        public virtual ICollection<QuoteLine> QuoteLines { get; set; }
    }
}
