/*
 * Maps the crm.OpportunityAcceptReason lookup table: a Guid key, a required short reason and an
 * optional description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("OpportunityAcceptReason", Schema = "crm")]
    public class OpportunityAcceptReason
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// Required and capped at 24 characters, so a longer reason fails validation or the insert.
        /// </summary>
        [Required]
        [StringLength(24)]
        public string Reason { get; set; }
        [StringLength(256)]
        public string Description { get; set; }
    }
}
