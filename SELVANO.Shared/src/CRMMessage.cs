/*
 * Maps one row of the crm.CRMMessage table for Entity Framework Core: a message sent to an
 * Employee, with an optional sender, expiry, link and deletion time. Recipient and Sender both
 * point at Employee, so each navigation names its partner collection on Employee.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("CRMMessage", Schema = "crm")]
public partial class CRMMessage
{
    [Key]
    public Guid ID { get; set; }

    public Guid Recipient { get; set; }

    /// <summary>
    /// The datetime column type overrides EF's default DateTime mapping, so values take that SQL
    /// type's precision.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime Sent { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Expiration { get; set; }

    public string? MessageBody { get; set; }

    [StringLength(12)]
    [Unicode(false)]
    public string? LinkType { get; set; }

    public Guid? Link { get; set; }

    public Guid? Sender { get; set; }

    [Required]
    [StringLength(60)]
    public string SenderName { get; set; } = null!;

    [Column(TypeName = "datetime")]
    public DateTime? DeletedOn { get; set; }

    public int MessageType { get; set; }

    /// <summary>
    /// Recipient is a non-nullable Guid, so this relationship is required; null! only silences
    /// nullable warnings until EF loads it.
    /// </summary>
    [ForeignKey("Recipient")]
    [InverseProperty("CRMMessageRecipientNavigations")]
    public virtual Employee RecipientNavigation { get; set; } = null!;

    [ForeignKey("Sender")]
    [InverseProperty("CRMMessageSenderNavigations")]
    public virtual Employee? SenderNavigation { get; set; }
}
