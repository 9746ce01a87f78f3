/*
 * Join entity linking a company and an employee by their Guids, with an optional team role.
 * Company has no navigation here, while the Employee and Role navigations name CompanyTeams
 * collections as their inverses.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("CompanyTeam", Schema = "crm")]
    public class CompanyTeam
    {
        [Key]
        public Guid Company { get; set; }
        [Key]
        public Guid Employee { get; set; }
        public int? Role { get; set; }

        [ForeignKey(nameof(Employee))]
        [InverseProperty("CompanyTeams")]
        public virtual Employee EmployeeNavigation { get; set; }
        [ForeignKey(nameof(Role))]
        [InverseProperty(nameof(TeamRole.CompanyTeams))]
        public virtual TeamRole RoleNavigation { get; set; }
    }
}
