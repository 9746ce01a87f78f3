/*
 * Maps crm.ContactTeam, which pairs a contact with an employee and an optional TeamRole.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    [Table("ContactTeam", Schema = "crm")]
    public class ContactTeam
    {
        /// <summary>
        /// Contact and Employee are both marked [Key], and each also serves as the foreign key for
        /// its own navigation.
        /// </summary>
        [Key]
        public Guid Contact { get; set; }
        [Key]
        public Guid Employee { get; set; }
        /// <summary>
        /// Nullable, so a membership can exist without a role. When it is set, it must match a
        /// TeamRole key.
        /// </summary>
        public int? Role { get; set; }

        [ForeignKey(nameof(Contact))]
        [InverseProperty("ContactTeams")]
        public virtual Contact ContactNavigation { get; set; }
        [ForeignKey(nameof(Employee))]
        [InverseProperty("ContactTeams")]
        public virtual Employee EmployeeNavigation { get; set; }
        [ForeignKey(nameof(Role))]
        [InverseProperty(nameof(TeamRole.ContactTeams))]
        public virtual TeamRole RoleNavigation { get; set; }
    }
}
