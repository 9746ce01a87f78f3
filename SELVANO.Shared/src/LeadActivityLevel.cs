/*
 * Maps crm.LeadActivityLevel, a count per employee and month that links to Employee.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("LeadActivityLevel", Schema = "crm")]
    public class LeadActivityLevel
    {
        /// <summary>
        /// Employee and Month both carry [Key], so the pair, not either one alone, identifies a
        /// row.
        /// </summary>
        [Key]
        public Guid Employee { get; set; }
        [Key]
        public int Month { get; set; }
        public int Count { get; set; }

        [ForeignKey(nameof(Employee))]
        [InverseProperty(nameof(Models.Employee.LeadActivityLevels))]
        public virtual Employee EmployeeNavigation { get; set; }
    }
}
