/*
 * Maps to crm.CampaignTarget. Each row holds a required Campaign key and nullable keys to a
 * company, a contact, the calling employee and a status, and each of these keys is paired with a
 * navigation through ForeignKey. AcceptReason and RejectReason are bare Guid columns with no
 * navigation here. Only the Contact and ActionOwner navigations name an inverse collection, on
 * Contact and Employee.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// One company or contact on a campaign's call list, with its call status and the employee who
    /// calls it.
    /// </summary>
    [Table("CampaignTarget", Schema = "crm")]
    public class CampaignTarget
    {
        [Key]
        public Guid ID { get; set; }
        public Guid Campaign { get; set; }
        public Guid? Company { get; set; }
        public Guid? Contact { get; set; }
        public Guid? ActionOwner { get; set; }
        /// <summary>
        /// Status is an int key into CampaignTargetStatus, unlike the Guid keys beside it, and null
        /// means no status has been set.
        /// </summary>
        public int? Status { get; set; }
        public Guid? AcceptReason { get; set; }
        public Guid? RejectReason { get; set; }
        public DateTime? NextCall { get; set; }
        public bool Closed { get; set; }
        public string Comments { get; set; }
        [StringLength(256)]
        public string RecentAction { get; set; }

        [ForeignKey(nameof(Campaign))]
        public virtual Campaign CampaignNavigation { get; set; }
        [ForeignKey(nameof(Company))]
        public virtual Company CompanyNavigation { get; set; }
        [ForeignKey(nameof(Contact))]
        [InverseProperty(nameof(Models.Contact.CampaignTargets))]
        public virtual Contact ContactNavigation { get; set; }
        [ForeignKey(nameof(ActionOwner))]
        [InverseProperty(nameof(Employee.CampaignTargets))]
        public virtual Employee ActionOwnerNavigation { get; set; }
        [ForeignKey(nameof(Status))]
        public virtual CampaignTargetStatus StatusNavigation { get; set; }
    }
}
