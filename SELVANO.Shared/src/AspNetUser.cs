/*
 * Entity for a user account keyed by a string Id and linked to its roles through
 * AspNetUserRole.User. The constructor gives AspNetUserRoles an empty set, so that collection is
 * not null on a new object.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public class AspNetUser
    {
        public AspNetUser()
        {
            AspNetUserRoles = new HashSet<AspNetUserRole>();
        }

        [Key]
        public string Id { get; set; }
        [StringLength(256)]
        public string UserName { get; set; }
        [StringLength(256)]
        public string Email { get; set; }
        public bool Active { get; set; }

        [InverseProperty(nameof(AspNetUserRole.User))]
        public virtual ICollection<AspNetUserRole> AspNetUserRoles { get; set; }
    }
}
