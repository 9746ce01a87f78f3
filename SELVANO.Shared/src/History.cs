/*
 * Maps one row of crm.History, which pairs an employee user name and a time with a target record
 * named by entity kind and id. The two indexes let queries filter by employee user name or by time
 * without scanning the table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("History", Schema = "crm")]
    [Index(nameof(EmployeeUserName), Name = "IX_History_Employee")]
    [Index(nameof(Time), Name = "IX_History_Time")]
    public class History
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(256)]
        public string EmployeeUserName { get; set; }
        [Required]
        [StringLength(12)]
        public string Entity { get; set; }
        /// <summary>
        /// TargetID carries no foreign key: the target is identified only by this id together with
        /// Entity (at most 12 characters). TargetText is held on this row.
        /// </summary>
        public Guid TargetID { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime Time { get; set; }
        [Required]
        [StringLength(256)]
        public string TargetText { get; set; }
    }
}
