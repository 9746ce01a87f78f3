/*
 * Maps the crm.OpportunityQQ table: rows tied to one opportunity, each with a required question
 * text of up to 255 characters, a ShowIndex, a Checked flag and who changed it when.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("OpportunityQQ", Schema = "crm")]
    public class OpportunityQQ
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// Non-nullable, so every row must belong to an opportunity.
        /// </summary>
        public Guid Opportunity { get; set; }
        [Required]
        [StringLength(255)]
        public string Question { get; set; }
        public int ShowIndex { get; set; }
        public bool Checked { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ChangedOn { get; set; }
        [StringLength(256)]
        public string ChangedBy { get; set; }

        [ForeignKey(nameof(Opportunity))]
        [InverseProperty(nameof(Models.Opportunity.OpportunityQQs))]
        public virtual Opportunity OpportunityNavigation { get; set; }
    }
}
