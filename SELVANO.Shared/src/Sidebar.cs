/*
 * Maps crm.Sidebar, one row per employee, whose key is also the foreign key to Employee. It holds
 * a required MenuList string with no length limit set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Sidebar", Schema = "crm")]
    public partial class Sidebar
    {
        [Key]
        public Guid Employee { get; set; }
        [Required]
        public string MenuList { get; set; } = null!;

        [ForeignKey("Employee")]
        [InverseProperty("Sidebar")]
        public virtual Employee EmployeeNavigation { get; set; } = null!;
    }
}
