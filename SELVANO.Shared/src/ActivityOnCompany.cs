/*
 * Holds a count per employee and company, along with a copy of the company name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActivityOnCompanies", Schema = "crm")]
    public class ActivityOnCompany
    {
        /// <summary>
        /// Employee and Company are both marked Key. Only Employee has a navigation, so Company is
        /// not an EF Core relationship here.
        /// </summary>
        [Key]
        public Guid Employee { get; set; }

        [Key]
        public Guid Company { get; set; }

        [StringLength(255)]
        public string CompanyName { get; set; }

        public int? Count { get; set; }

        [ForeignKey(nameof(Employee))]
        [InverseProperty(nameof(Models.Employee.ActivityOnCompanies))]
        public virtual Employee EmployeeNavigation { get; set; }
    }
}
