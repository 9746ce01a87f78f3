/*
 * Maps the int-keyed table crm.ProjectPartPhase, whose required Phase name of at most 50
 * characters is what ProjectPart.Phase points to; the constructor starts the back-reference set
 * empty.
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
/// entity class to express Column definitions for ProjectPartPhase entity
/// </summary>
[Table("ProjectPartPhase", Schema = "crm")]
public class ProjectPartPhase
{
    public ProjectPartPhase()
    {
        ProjectParts = new HashSet<ProjectPart>();
    }

    [Key]
    public int ID { get; set; }

    [Required]
    [StringLength(50)]
    public string Phase { get; set; }

    /// <summary>
    /// Holds the parts whose Phase equals this ID, paired with ProjectPart.PhaseNavigation.
    /// </summary>
    [InverseProperty("PhaseNavigation")]
    public virtual ICollection<ProjectPart> ProjectParts { get; set; }
}
