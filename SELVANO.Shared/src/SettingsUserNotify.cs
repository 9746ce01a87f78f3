/*
 * Maps crm.SettingsUserNotify, one row per employee Guid with a DailySummary switch and a nullable
 * datetime that stays null until a value is stored.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SettingsUserNotify", Schema = "crm")]
    public partial class SettingsUserNotify
    {
        [Key]
        public Guid Employee { get; set; }
        public bool DailySummary { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DailySummaryLast { get; set; }
    }
}
