/*
 * Joins a user to a role through the string keys UserId and RoleId, which are both marked Key,
 * with RoleId indexed.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Index(nameof(RoleId), Name = "IX_AspNetUserRoles_RoleId")]
    public class AspNetUserRole
    {
        [Key]
        public string UserId { get; set; }
        [Key]
        public string RoleId { get; set; }

        /// <summary>
        /// InverseProperty uses the literal "AspNetUserRoles", which must match the collection
        /// names on AspNetRole and AspNetUser.
        /// </summary>
        [ForeignKey(nameof(RoleId))]
        [InverseProperty("AspNetUserRoles")]
        public virtual AspNetRole Role { get; set; }
        [ForeignKey(nameof(UserId))]
        [InverseProperty("AspNetUserRoles")]
        public virtual AspNetUser User { get; set; }
    }
}
