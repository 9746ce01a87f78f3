/*
 * Maps a row of the crm.TeamRole table: an integer key, a required name of up to 50 characters,
 * and the company, contact and project team rows that reference the role through their
 * RoleNavigation property.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("TeamRole", Schema = "crm")]
public class TeamRole
{
    /// <summary>
    /// The constructor starts all three collections empty instead of null, so team rows can be
    /// added before any are loaded.
    /// </summary>
    public TeamRole()
    {
        CompanyTeams = new HashSet<CompanyTeam>();
        ContactTeams = new HashSet<ContactTeam>();
        ProjectTeams = new HashSet<ProjectTeam>();
    }

    [Key]
    public int ID { get; set; }

    [Required]
    [StringLength(50)]
    public string RoleName { get; set; }

    [InverseProperty("RoleNavigation")]
    public virtual ICollection<CompanyTeam> CompanyTeams { get; set; }

    [InverseProperty("RoleNavigation")]
    public virtual ICollection<ContactTeam> ContactTeams { get; set; }

    [InverseProperty("RoleNavigation")]
    public virtual ICollection<ProjectTeam> ProjectTeams { get; set; }
}
