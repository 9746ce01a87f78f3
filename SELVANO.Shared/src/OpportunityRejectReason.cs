/*
 * Maps the crm.OpportunityRejectReason lookup table: a Guid key, a required short reason and an
 * optional description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("OpportunityRejectReason", Schema = "crm")]
    public class OpportunityRejectReason
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// Required and capped at 24 characters; longer text is rejected by validation or the
        /// database.
        /// </summary>
        [Required]
        [StringLength(24)]
        public string Reason { get; set; }
        [StringLength(256)]
        public string Description { get; set; }
    }
}
