/*
 * Maps a role with a string key, a name, a normalized name and a concurrency stamp. Its user-role
 * links form the inverse of AspNetUserRole.Role. With no Table attribute, the table name follows
 * EF Core's convention.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public class AspNetRole
    {
        public AspNetRole()
        {
            // The links start as an empty set, so they are never null on a new role.
            AspNetUserRoles = new HashSet<AspNetUserRole>();
        }

        [Key]
        public string Id { get; set; }
        [StringLength(256)]
        public string Name { get; set; }
        [StringLength(256)]
        public string NormalizedName { get; set; }
        public string ConcurrencyStamp { get; set; }

        [InverseProperty(nameof(AspNetUserRole.Role))]
        public virtual ICollection<AspNetUserRole> AspNetUserRoles { get; set; }
    }
}
