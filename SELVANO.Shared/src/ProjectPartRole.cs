/*
 * Maps the int-keyed table crm.ProjectPartRole, whose required RoleName of at most 50 characters
 * is what ProjectPart.Role points to; the constructor starts the back-reference set empty.
 */
#pragma warning disable IDE1006
#pragma warning disable CA2007
#pragma warning disable CA2255
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SELVANO.Shared.Models;

/// <summary>
/// entity class to express Column definitions for ProjectPartRole entity
/// </summary>
[Table("ProjectPartRole", Schema = "crm")]
public class ProjectPartRole
{
    public ProjectPartRole()
    {
        ProjectParts = new HashSet<ProjectPart>();
    }

    [Key]
    public int ID { get; set; }

    [Required]
    [StringLength(50)]
    public string RoleName { get; set; }

    /// <summary>
    /// Holds the parts whose Role equals this ID, paired with ProjectPart.RoleNavigation.
    /// </summary>
    [InverseProperty("RoleNavigation")]
    public virtual ICollection<ProjectPart> ProjectParts { get; set; }
}
