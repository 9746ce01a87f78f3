/*
 * Maps a quote in crm.Quote with its header values, an optional opportunity, a required owning
 * employee and its QuoteLine rows, which link back through QuoteLine.Quote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// The named index on Opportunity speeds up finding the quotes of one opportunity.
    /// </summary>
    [Table("Quote", Schema = "crm")]
    [Index(nameof(Opportunity), Name = "IX_Quote_Opportunity")]
    public class Quote
    {
        /// <summary>
        /// Starting QuoteLines as an empty set lets lines be added to a new quote without a null
        /// check.
        /// </summary>
        public Quote()
        {
            QuoteLines = new HashSet<QuoteLine>();
        }

        [Key]
        public Guid ID { get; set; }
        public Guid? Opportunity { get; set; }
        [StringLength(256)]
        public string Name { get; set; }
        /// <summary>
        /// ValidFrom, ValidTo and CreateDate use the datetime column type, which is coarser than
        /// .NET DateTime, so sub-millisecond detail is lost.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? ValidFrom { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ValidTo { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreateDate { get; set; }
        public bool History { get; set; }
        public bool Frozen { get; set; }
        /// <summary>
        /// Owner is non-nullable, so every quote needs an owning Employee; Opportunity is nullable
        /// and may stay unset.
        /// </summary>
        public Guid Owner { get; set; }
        public int? EconNumber { get; set; }
        public string BodyText1 { get; set; }
        public string BodyText2 { get; set; }
        [StringLength(50)]
        public string QuoteNumber { get; set; }
        /// <summary>
        /// The date type drops any time of day on save.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? InvoiceDate { get; set; }
        public int? DeliveryLocationNumber { get; set; }

        [ForeignKey("Opportunity")]
        [InverseProperty("Quotes")]
        public virtual Opportunity OpportunityNavigation { get; set; }
        [ForeignKey("Owner")]
        [InverseProperty("Quotes")]
        public virtual Employee OwnerNavigation { get; set; }
        [InverseProperty("QuoteNavigation")]
        public virtual ICollection<QuoteLine> QuoteLines { get; set; }
    }
}
