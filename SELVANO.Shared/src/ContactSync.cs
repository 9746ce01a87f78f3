/*
 * Maps crm.ContactSync rows. Each row records a short Command against a contact and a CrmUser,
 * stamped with ChangeTime.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    [Table("ContactSync", Schema = "crm")]
    public class ContactSync
    {
        [Key]
        public Guid ID { get; set; }
        public Guid Contact { get; set; }
        /// <summary>
        /// CrmUser has no navigation property, so it is a bare Guid with no relationship declared
        /// here.
        /// </summary>
        public Guid CrmUser { get; set; }
        /// <summary>
        /// Required and limited to 10 non-Unicode characters, so a null or longer Command fails
        /// annotation validation.
        /// </summary>
        [Required]
        [StringLength(10)]
        [Unicode(false)]
        public string Command { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime ChangeTime { get; set; }

        [ForeignKey(nameof(Contact))]
        [InverseProperty("ContactSyncs")]
        public virtual Contact ContactNavigation { get; set; }
    }
}
