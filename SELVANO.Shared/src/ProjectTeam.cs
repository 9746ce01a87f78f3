/*
 * Maps crm.ProjectTeam, which links an employee to a project with an optional team role. Project
 * and Employee are both marked as key, so an employee appears at most once per project.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ProjectTeam", Schema = "crm")]
    public class ProjectTeam
    {
        [Key]
        public Guid Project { get; set; }
        [Key]
        public Guid Employee { get; set; }
        /// <summary>
        /// This is nullable, so a team member may have no role and RoleNavigation then stays null.
        /// </summary>
        public int? Role { get; set; }

        [ForeignKey("Employee")]
        [InverseProperty("ProjectTeams")]
        public virtual Employee EmployeeNavigation { get; set; }
        [ForeignKey("Project")]
        [InverseProperty("ProjectTeams")]
        public virtual Project ProjectNavigation { get; set; }
        [ForeignKey("Role")]
        [InverseProperty("ProjectTeams")]
        public virtual TeamRole RoleNavigation { get; set; }
    }
}
