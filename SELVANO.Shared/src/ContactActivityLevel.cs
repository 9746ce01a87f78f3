/*
 * Maps crm.ContactActivityLevel rows, each holding a Count for one Employee and one Month value.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    [Table("ContactActivityLevel", Schema = "crm")]
    public class ContactActivityLevel
    {
        /// <summary>
        /// Employee and Month both carry [Key], so together they identify a row. Employee is also
        /// the foreign key to EmployeeNavigation.
        /// </summary>
        [Key]
        public Guid Employee { get; set; }
        [Key]
        public int Month { get; set; }
        public int Count { get; set; }

        [ForeignKey(nameof(Employee))]
        [InverseProperty("ContactActivityLevels")]
        public virtual Employee EmployeeNavigation { get; set; }
    }
}
