/*
 * Maps one project row of crm.Project for Entity Framework Core: its name, number, address, dates
 * and audit fields, optional links to a company, contact, country, employee and project type, and
 * six collections of dependent rows. Indexes on Company, Contact, KAM and Name support lookups by
 * those columns. The constructor sets each collection to an empty HashSet, so a new project can
 * gather tasks, activities, tags, opportunities, parts and team entries before it is saved.
 */
#pragma warning disable IDE1006
#pragma warning disable CA2007
#pragma warning disable CA2255
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

/// <summary>
/// entity class to express Column definitions for Project entity
/// </summary>
[Table("Project", Schema = "crm")]
[Index("Company", Name = "IX_Project_Company")]
[Index("Contact", Name = "IX_Project_Contact")]
[Index("KAM", Name = "IX_Project_KAM")]
[Index("Name", Name = "IX_Project_Name")]
public class Project
{
    public Project()
    {
        ActTasks = new HashSet<ActTask>();
        Activities = new HashSet<Activity>();
        InfoTags = new HashSet<InfoTag>();
        Opportunities = new HashSet<Opportunity>();
        ProjectParts = new HashSet<ProjectPart>();
        ProjectTeams = new HashSet<ProjectTeam>();
    }

    [Key]
    public Guid ID { get; set; }

    /// <summary>
    /// Required makes the mapped column non-nullable and fails DataAnnotations validation for a
    /// null or empty name; 255 is the maximum length.
    /// </summary>
    [Required]
    [StringLength(255)]
    public string Name { get; set; }

    public Guid? KAM { get; set; }

    public Guid? Company { get; set; }

    public Guid? Contact { get; set; }

    [StringLength(4000)]
    public string Description { get; set; }

    /// <summary>
    /// Nothing in this class fills CreatedOn, ChangedOn, CreatedBy or ChangedBy; they hold whatever
    /// the saving code assigns, and the datetime type stores no offset.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? CreatedOn { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ChangedOn { get; set; }

    [StringLength(256)]
    public string CreatedBy { get; set; }

    [StringLength(256)]
    public string ChangedBy { get; set; }

    public bool Closed { get; set; }

    /// <summary>
    /// TStamp carries no Timestamp or ConcurrencyCheck attribute here, so this class maps it as an
    /// ordinary binary column.
    /// </summary>
    public byte[] TStamp { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? StartDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? FinishDate { get; set; }

    [StringLength(256)]
    public string Street { get; set; }

    [StringLength(12)]
    public string Zip { get; set; }

    [StringLength(80)]
    public string City { get; set; }

    [StringLength(80)]
    public string State { get; set; }

    /// <summary>
    /// Country is a three-character code that acts as the foreign key for CountryNavigation.
    /// </summary>
    [StringLength(3)]
    public string Country { get; set; }

    [StringLength(50)]
    public string ProjectNumber { get; set; }

    public Guid? Type { get; set; }

    [ForeignKey("Company")]
    [InverseProperty("Projects")]
    public virtual Company CompanyNavigation { get; set; }

    [ForeignKey("Contact")]
    [InverseProperty("Projects")]
    public virtual Contact ContactNavigation { get; set; }

    [ForeignKey("Country")]
    [InverseProperty("Projects")]
    public virtual Country CountryNavigation { get; set; }

    /// <summary>
    /// The KAM Guid links to an Employee row; because it is nullable, a project may have no such
    /// employee.
    /// </summary>
    [ForeignKey("KAM")]
    [InverseProperty("Projects")]
    public virtual Employee KAMNavigation { get; set; }

    [ForeignKey("Type")]
    [InverseProperty("Projects")]
    public virtual ProjectType TypeNavigation { get; set; }

    [InverseProperty("ProjectNavigation")]
    public virtual ICollection<ActTask> ActTasks { get; set; }

    [InverseProperty("ProjectNavigation")]
    public virtual ICollection<Activity> Activities { get; set; }

    [InverseProperty("ProjectNavigation")]
    public virtual ICollection<InfoTag> InfoTags { get; set; }

    [InverseProperty("ProjectNavigation")]
    public virtual ICollection<Opportunity> Opportunities { get; set; }

    [InverseProperty("ProjectNavigation")]
    public virtual ICollection<ProjectPart> ProjectParts { get; set; }

    [InverseProperty("ProjectNavigation")]
    public virtual ICollection<ProjectTeam> ProjectTeams { get; set; }
}
