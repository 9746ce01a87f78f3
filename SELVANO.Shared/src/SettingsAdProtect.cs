/*
 * Maps crm.SettingsAdProtect: an int-keyed row with a varchar user name of up to 255 characters,
 * an optional SQL datetime and an Accepted flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("SettingsAdProtect", Schema = "crm")]
    public partial class SettingsAdProtect
    {
        [Key]
        public int ID { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? UserName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? Date { get; set; }
        public bool Accepted { get; set; }
    }
}
