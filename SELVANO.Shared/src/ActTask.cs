/*
 * Maps one row of the crm.ActTask table for EF Core, with an integer key, free-text fields capped
 * at 256 or 4000 characters, and nullable datetime columns. Each nullable Guid among AssignedTo,
 * Owner, Category, Company, Contact, Opportunity and Project is a foreign key paired with a
 * virtual navigation. Status and MasterID are plain values with no navigation.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Each index gets an explicit name, so EF Core uses these names instead of building its own
    /// from the property name.
    /// </summary>
    [Index(nameof(AssignedTo), Name = "IX_ActTask_AssignedTo")]
    [Index(nameof(Company), Name = "IX_ActTask_Company")]
    [Index(nameof(Due), Name = "IX_ActTask_Due")]
    [Index(nameof(Owner), Name = "IX_ActTask_Owner")]
    [Table("ActTask", Schema = "crm")]
    public class ActTask
    {
        [Key]
        public int ID { get; set; }
        [StringLength(256)]
        public string Subject { get; set; }
        [StringLength(4000)]
        public string LogText { get; set; }
        /// <summary>
        /// TypeName "datetime" fixes the store type of these timestamps. A null value means no time
        /// was recorded.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? StartedOn { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CompletedOn { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? Due { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? After { get; set; }
        /// <summary>
        /// CompletePercent is not nullable, so a new task starts at 0 unless set. No range is
        /// checked here.
        /// </summary>
        public int CompletePercent { get; set; }
        public int? Priority { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CreatedOn { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? UpdatedOn { get; set; }
        [StringLength(256)]
        public string CreatedBy { get; set; }
        [StringLength(256)]
        public string UpdatedBy { get; set; }
        /// <summary>
        /// AssignedTo and Owner both point at Employee, so the navigations below need
        /// InverseProperty to keep the two relationships apart.
        /// </summary>
        public Guid? AssignedTo { get; set; }
        public Guid? Owner { get; set; }
        public byte[] TStamp { get; set; }
        public Guid? Category { get; set; }
        public Guid? Company { get; set; }
        public Guid? Contact { get; set; }
        public Guid? Opportunity { get; set; }
        public Guid? Project { get; set; }
        public int? Status { get; set; }
        public Guid? MasterID { get; set; }
        /// <summary>
        /// Description, NoteText and ResultText share the 4000-character cap used by LogText.
        /// </summary>
        [StringLength(4000)]
        public string Description { get; set; }
        [StringLength(4000)]
        public string NoteText { get; set; }
        [StringLength(4000)]
        public string ResultText { get; set; }

        /// <summary>
        /// Without InverseProperty, EF Core could not tell which of Employee's two ActTask
        /// collections pairs with this navigation or with OwnerNavigation.
        /// </summary>
        [ForeignKey(nameof(AssignedTo))]
        [InverseProperty(nameof(Employee.ActTaskAssignedToNavigations))]
        public virtual Employee AssignedToNavigation { get; set; }
        [ForeignKey(nameof(Category))]
        [InverseProperty(nameof(ActTaskCategory.ActTasks))]
        public virtual ActTaskCategory CategoryNavigation { get; set; }
        [ForeignKey(nameof(Company))]
        [InverseProperty(nameof(Models.Company.ActTasks))]
        public virtual Company CompanyNavigation { get; set; }
        [ForeignKey(nameof(Contact))]
        [InverseProperty(nameof(Models.Contact.ActTasks))]
        public virtual Contact ContactNavigation { get; set; }
        [ForeignKey(nameof(Opportunity))]
        [InverseProperty(nameof(Models.Opportunity.ActTasks))]
        public virtual Opportunity OpportunityNavigation { get; set; }
        [ForeignKey(nameof(Owner))]
        [InverseProperty(nameof(Employee.ActTaskOwnerNavigations))]
        public virtual Employee OwnerNavigation { get; set; }
        [ForeignKey(nameof(Project))]
        [InverseProperty(nameof(Models.Project.ActTasks))]
        public virtual Project ProjectNavigation { get; set; }
    }
}
