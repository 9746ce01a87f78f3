/*
 * Maps one row of crm.Activity for EF Core, with a Guid key, required Start and Finish times, an
 * integer Type, and nullable links to owner, category, company, contact, contract, opportunity and
 * project. The constructor fills the three child collections, which hold parties, documents and
 * tags. Those collections are the inverse side of ActivityParty.ActivityNavigation,
 * Document.ActivityNavigation and InfoTag.ActivityNavigation. Each foreign key is paired with a
 * virtual navigation through ForeignKey and InverseProperty.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Index names are given explicitly and need not match the property. For example,
    /// InternetMessageUniqueId is indexed as IX_Activity_InternetMessageID.
    /// </summary>
    [Index(nameof(Category), Name = "IX_Activity_Category")]
    [Index(nameof(Company), Name = "IX_Activity_Company")]
    [Index(nameof(Completed), Name = "IX_Activity_Completed")]
    [Index(nameof(Contact), Name = "IX_Activity_Contact")]
    [Index(nameof(Finish), Name = "IX_Activity_Finish")]
    [Index(nameof(InternetMessageUniqueId), Name = "IX_Activity_InternetMessageID")]
    [Index(nameof(IsRecurrenceMaster), Name = "IX_Activity_IsRecurrenceMaster")]
    [Index(nameof(MasterID), Name = "IX_Activity_MasterID")]
    [Index(nameof(Owner), Name = "IX_Activity_Owner")]
    [Index(nameof(Start), Name = "IX_Activity_Start")]
    [Index(nameof(Type), Name = "IX_Activity_Type")]
    [Table("Activity", Schema = "crm")]
    public class Activity
    {
        /// <summary>
        /// The child collections start empty rather than null, so code can add parties, documents
        /// or tags to a new activity directly.
        /// </summary>
        public Activity()
        {
            ActivityParties = new HashSet<ActivityParty>();
            Documents = new HashSet<Document>();
            InfoTags = new HashSet<InfoTag>();
        }

        [Key]
        public Guid ID { get; set; }
        [StringLength(255)]
        public string Subject { get; set; }
        [StringLength(4000)]
        public string Description { get; set; }
        /// <summary>
        /// Start and Finish are non-nullable and hold DateTime.MinValue until they are set.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime Start { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime Finish { get; set; }
        [StringLength(50)]
        public string StartTimezone { get; set; }
        [StringLength(50)]
        public string FinishTimezone { get; set; }
        /// <summary>
        /// Duration is stored separately as a nullable double. Nothing here derives it from Start
        /// and Finish.
        /// </summary>
        public double? Duration { get; set; }
        public int? Priority { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CreatedOn { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ChangedOn { get; set; }
        [StringLength(256)]
        public string CreatedBy { get; set; }
        [StringLength(256)]
        public string ChangedBy { get; set; }
        public Guid? Owner { get; set; }
        public byte[] TStamp { get; set; }
        public Guid? Category { get; set; }
        [StringLength(255)]
        public string Location { get; set; }
        /// <summary>
        /// Type is a required integer and is indexed. Its meaning is not defined in this class.
        /// </summary>
        public int Type { get; set; }
        public Guid? Company { get; set; }
        public Guid? Contact { get; set; }
        public Guid? Contract { get; set; }
        public Guid? Opportunity { get; set; }
        public Guid? Project { get; set; }
        public bool Completed { get; set; }
        [StringLength(255)]
        public string GlobalAppointmentId { get; set; }
        public bool AllDay { get; set; }
        public short? BusyStatus { get; set; }
        public bool RemindOnStart { get; set; }
        public bool RemindBeforeStart { get; set; }
        /// <summary>
        /// Direction holds at most one character.
        /// </summary>
        [StringLength(1)]
        public string Direction { get; set; }
        [StringLength(255)]
        public string InternetMessageUniqueId { get; set; }
        public bool IsFromOutlook { get; set; }
        public Guid? MasterID { get; set; }
        /// <summary>
        /// IsRecurrenceMaster and MasterID are both indexed. MasterID has no navigation, so it is a
        /// plain Guid column.
        /// </summary>
        public bool? IsRecurrenceMaster { get; set; }
        public Guid? GroupID { get; set; }
        public bool? HasDocument { get; set; }
        public bool? Recommendation { get; set; }
        /// <summary>
        /// TaskDue, StartDTO and FinishDTO carry no TypeName, so they take the provider's default
        /// DateTime mapping, not the explicit datetime used above.
        /// </summary>
        public DateTime? TaskDue { get; set; }
        public DateTime? StartDTO { get; set; }
        public DateTime? FinishDTO { get; set; }

        [ForeignKey(nameof(Category))]
        [InverseProperty(nameof(ActivityCategory.Activities))]
        public virtual ActivityCategory CategoryNavigation { get; set; }
        [ForeignKey(nameof(Company))]
        [InverseProperty(nameof(Models.Company.Activities))]
        public virtual Company CompanyNavigation { get; set; }
        [ForeignKey(nameof(Contact))]
        [InverseProperty(nameof(Models.Contact.Activities))]
        public virtual Contact ContactNavigation { get; set; }
        [ForeignKey(nameof(Opportunity))]
        [InverseProperty(nameof(Models.Opportunity.Activities))]
        public virtual Opportunity OpportunityNavigation { get; set; }
        [ForeignKey(nameof(Owner))]
        [InverseProperty(nameof(Employee.Activities))]
        public virtual Employee OwnerNavigation { get; set; }
        [ForeignKey(nameof(Project))]
        [InverseProperty(nameof(Models.Project.Activities))]
        public virtual Project ProjectNavigation { get; set; }
        [InverseProperty(nameof(ActivityParty.ActivityNavigation))]
        public virtual ICollection<ActivityParty> ActivityParties { get; set; }
        [InverseProperty(nameof(Document.ActivityNavigation))]
        public virtual ICollection<Document> Documents { get; set; }
        [InverseProperty(nameof(InfoTag.ActivityNavigation))]
        public virtual ICollection<InfoTag> InfoTags { get; set; }
        /// <summary>
        /// The Contract link pairs with a member named Activity on Contract, not with a collection
        /// named Activities as the other links do.
        /// </summary>
        [ForeignKey(nameof(Contract))]
        [InverseProperty(nameof(Models.Contract.Activity))]
        public virtual Contract ContractNavigation { get; set; }
    }
}
