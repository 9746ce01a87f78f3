/*
 * Maps one row of crm.ProjectPart for Entity Framework Core. Each row links to exactly one project
 * and optionally to a company, a contact, an owning employee, a phase and a role. It also carries
 * three money values, three dates, a rating and a completion flag. Lookups by project use the
 * IX_ProjectPart_Project index. The class has no collections and no constructor.
 */
#pragma warning disable IDE1006
#pragma warning disable CA2007
#pragma warning disable CA2255
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

/// <summary>
/// entity class to express Column definitions for ProjectPart entity
/// </summary>
[Table("ProjectPart", Schema = "crm")]
[Index("Project", Name = "IX_ProjectPart_Project")]
public class ProjectPart
{
    [Key]
    public Guid ID { get; set; }

    /// <summary>
    /// Project is a non-nullable Guid, so every part must reference a project; under EF Core
    /// conventions this required relationship also cascades a project's deletion to its parts
    /// unless configured otherwise.
    /// </summary>
    public Guid Project { get; set; }

    public Guid? Company { get; set; }

    public Guid? Contact { get; set; }

    public int? Role { get; set; }

    public int? Phase { get; set; }

    [Column(TypeName = "money")]
    public decimal? Value1 { get; set; }

    [Column(TypeName = "money")]
    public decimal? Value2 { get; set; }

    [Column(TypeName = "money")]
    public decimal? Value3 { get; set; }

    /// <summary>
    /// DateTimeOffset keeps the UTC offset with each value, unlike the datetime audit columns
    /// below, which store none.
    /// </summary>
    public DateTimeOffset? Date1 { get; set; }

    public DateTimeOffset? Date2 { get; set; }

    public DateTimeOffset? Date3 { get; set; }

    public int? Rating { get; set; }

    public bool Completed { get; set; }

    public Guid? Owner { get; set; }

    [StringLength(4000)]
    public string Comments { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CreatedOn { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ChangedOn { get; set; }

    [StringLength(256)]
    public string CreatedBy { get; set; }

    [StringLength(256)]
    public string ChangedBy { get; set; }

    [ForeignKey("Company")]
    [InverseProperty("ProjectParts")]
    public virtual Company CompanyNavigation { get; set; }

    [ForeignKey("Contact")]
    [InverseProperty("ProjectParts")]
    public virtual Contact ContactNavigation { get; set; }

    [ForeignKey("Owner")]
    [InverseProperty("ProjectParts")]
    public virtual Employee OwnerNavigation { get; set; }

    /// <summary>
    /// Phase and Role are nullable ints matching the int keys of ProjectPartPhase and
    /// ProjectPartRole, so a part may have neither.
    /// </summary>
    [ForeignKey("Phase")]
    [InverseProperty("ProjectParts")]
    public virtual ProjectPartPhase PhaseNavigation { get; set; }

    [ForeignKey("Project")]
    [InverseProperty("ProjectParts")]
    public virtual Project ProjectNavigation { get; set; }

    [ForeignKey("Role")]
    [InverseProperty("ProjectParts")]
    public virtual ProjectPartRole RoleNavigation { get; set; }
}
