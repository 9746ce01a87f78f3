/*
 * Entity mapped to crm.CampaignRejectReason, shaped like the accept reasons: a required reason of
 * up to 80 characters and a free description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("CampaignRejectReason", Schema = "crm")]
    public class CampaignRejectReason
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(80)]
        public string Reason { get; set; }
        public string Description { get; set; }
    }
}
