/*
 * Entity mapped to crm.Campaign: a campaign with an e-mail subject, optional roll-out and
 * completion dates, an owning employee and attached info tags. Owner is the nullable foreign key
 * behind OwnerNavigation, which Employee.Campaigns mirrors. InfoTags starts as an empty set, so
 * tags can be added to a new campaign at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Campaign", Schema = "crm")]
    public class Campaign
    {
        public Campaign()
        {
            InfoTags = new HashSet<InfoTag>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(256)]
        public string Subject { get; set; }
        public string Description { get; set; }
        [StringLength(256)]
        public string EMailSubject { get; set; }
        [StringLength(256)]
        public string DefaultAttention { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Nothing in this class ties Completed to CompleteDate or Active, so each is set on its
        /// own.
        /// </summary>
        public DateTime? RollOutDate { get; set; }
        public DateTime? CompleteDate { get; set; }
        public bool Completed { get; set; }
        public Guid? Owner { get; set; }
        [StringLength(256)]
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        [StringLength(256)]
        public string ChangedBy { get; set; }
        public DateTime? ChangedOn { get; set; }

        [ForeignKey(nameof(Owner))]
        [InverseProperty(nameof(Employee.Campaigns))]
        public virtual Employee OwnerNavigation { get; set; }
        [InverseProperty(nameof(InfoTag.CampaignNavigation))]
        public virtual ICollection<InfoTag> InfoTags { get; set; }
    }
}
