/*
 * Holds counts of meetings, phone calls and mail for one employee on one day. Each count is
 * nullable, and the row links back to Employee.ActivityLevels.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActivityLevel", Schema = "crm")]
    public class ActivityLevel
    {
        /// <summary>
        /// Both Employee and Day carry Key, which marks a two-part key.
        /// </summary>
        [Key]
        public Guid Employee { get; set; }
        /// <summary>
        /// The date column type stores only the calendar day, so any time part is not kept.
        /// </summary>
        [Key]
        [Column(TypeName = "date")]
        public DateTime Day { get; set; }
        public int? CountMeeting { get; set; }
        public int? CountPhoneCall { get; set; }
        public int? CountMail { get; set; }

        [ForeignKey(nameof(Employee))]
        [InverseProperty(nameof(Models.Employee.ActivityLevels))]
        public virtual Employee EmployeeNavigation { get; set; }
    }
}
