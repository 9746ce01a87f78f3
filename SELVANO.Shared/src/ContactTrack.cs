/*
 * Maps crm.ContactTrack, where each row links a PrevContact to a NextContact, both of them
 * contacts, plus an OriginalID that is indexed for lookups.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    [Table("ContactTrack", Schema = "crm")]
    [Index(nameof(OriginalID), Name = "IX_ContactTrack_OriginlId")]
    public class ContactTrack
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// Both IDs are non-nullable Guids, so every track row needs both contacts. The
        /// InverseProperty on each navigation keeps the two relationships to Contact separate.
        /// </summary>
        public Guid PrevContact { get; set; }
        public Guid NextContact { get; set; }
        public Guid OriginalID { get; set; }

        [ForeignKey(nameof(NextContact))]
        [InverseProperty(nameof(Contact.ContactTrackNextContactNavigations))]
        public virtual Contact NextContactNavigation { get; set; }
        [ForeignKey(nameof(PrevContact))]
        [InverseProperty(nameof(Contact.ContactTrackPrevContactNavigations))]
        public virtual Contact PrevContactNavigation { get; set; }
    }
}
