/*
 * Maps the crm.Contract table: a contract's subject, dates, parties as Guid references, audit
 * fields and a set of yes/no flags. Only Activity is exposed as a navigation, so the other Guid
 * references are plain values that EF does not load or join.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("Contract", Schema = "crm")]
public partial class Contract
{
    [Key]
    [Column("ID")]
    public Guid Id { get; set; }

    [Required]
    [StringLength(255)]
    public string Subject { get; set; } = null!;

    [StringLength(2000)]
    public string? Description { get; set; }

    /// <summary>
    /// The date column type keeps only the calendar day, so a time of 14:30 is dropped when saved.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime? StartDate { get; set; }

    [Column(TypeName = "date")]
    public DateTime? EndDate { get; set; }

    [Column(TypeName = "date")]
    public DateTime? RenewalDate { get; set; }

    public Guid? Company { get; set; }

    public Guid? Contact { get; set; }

    public Guid? SignedByContact { get; set; }

    public Guid? SignedByUser { get; set; }

    public Guid? Owner { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CreatedOn { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ChangedOn { get; set; }

    [StringLength(256)]
    public string? CreatedBy { get; set; }

    [StringLength(256)]
    public string? ChangedBy { get; set; }

    /// <summary>
    /// Required makes the column non-nullable in the model although the property type is bool?, so
    /// saving null fails validation.
    /// </summary>
    [Required]
    public bool? Active { get; set; }

    /// <summary>
    /// Required marks the column non-nullable, and the null! initializer means it must be assigned
    /// before saving.
    /// </summary>
    [Required]
    [Column("TStamp")]
    public byte[] Tstamp { get; set; } = null!;

    public bool Terminated { get; set; }

    [Column("HasNDA")]
    public bool HasNda { get; set; }

    public bool HasWarranty { get; set; }

    public bool MasterAgreement { get; set; }

    [Column("GDPR")]
    public bool Gdpr { get; set; }

    [Column(TypeName = "date")]
    public DateTime? PriceAdjustment { get; set; }

    /// <summary>
    /// No InverseProperty is given, so EF pairs this collection with Activity by convention.
    /// </summary>
    public virtual ICollection<Activity> Activity { get; set; } = new HashSet<Activity>();
}
