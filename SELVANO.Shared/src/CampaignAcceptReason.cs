/*
 * Entity mapped to crm.CampaignAcceptReason: a lookup row with a required reason of up to 80
 * characters and a free description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("CampaignAcceptReason", Schema = "crm")]
    public class CampaignAcceptReason
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(80)]
        public string Reason { get; set; }
        public string Description { get; set; }
    }
}
