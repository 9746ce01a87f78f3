/*
 * Maps one party of an activity in crm.ActivityParty, linking it to a contact, company or
 * employee. PartyType is an integer whose values are not defined here. Each nullable Guid is a
 * foreign key paired with a navigation on the other side.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Activity, Company and Contact are indexed. Employee has no index in this class.
    /// </summary>
    [Index(nameof(Activity), Name = "IX_ActivityParty_Activity")]
    [Index(nameof(Company), Name = "IX_ActivityParty_Company")]
    [Index(nameof(Contact), Name = "IX_ActivityParty_Contact")]
    [Table("ActivityParty", Schema = "crm")]
    public class ActivityParty
    {
        [Key]
        public Guid ID { get; set; }
        public int PartyType { get; set; }
        /// <summary>
        /// All four links are nullable, and nothing in this class requires exactly one of Contact,
        /// Company or Employee to be set.
        /// </summary>
        public Guid? Activity { get; set; }
        public Guid? Contact { get; set; }
        public Guid? Company { get; set; }
        public Guid? Employee { get; set; }

        [ForeignKey(nameof(Activity))]
        [InverseProperty(nameof(Models.Activity.ActivityParties))]
        public virtual Activity ActivityNavigation { get; set; }
        [ForeignKey(nameof(Company))]
        [InverseProperty(nameof(Models.Company.ActivityParties))]
        public virtual Company CompanyNavigation { get; set; }
        [ForeignKey(nameof(Contact))]
        [InverseProperty(nameof(Models.Contact.ActivityParties))]
        public virtual Contact ContactNavigation { get; set; }
        [ForeignKey(nameof(Employee))]
        [InverseProperty(nameof(Models.Employee.ActivityParties))]
        public virtual Employee EmployeeNavigation { get; set; }
    }
}
