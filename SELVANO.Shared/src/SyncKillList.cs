/*
 * Maps crm.SyncKillList, Guid-keyed rows each holding a required varchar Mail of up to 255
 * characters and an optional Unicode comment.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("SyncKillList", Schema = "crm")]
    public partial class SyncKillList
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(255)]
        [Unicode(false)]
        public string Mail { get; set; } = null!;
        [StringLength(255)]
        public string? Comment { get; set; }
    }
}
