/*
 * Maps a queue row with an integer key, an optional activity Guid, a command of up to 10
 * non-Unicode characters, and a creation time. It has no user column and no navigation.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActivitySyncQueue", Schema = "crm")]
    public class ActivitySyncQueue
    {
        [Key]
        public int ID { get; set; }
        public Guid? ActivityID { get; set; }
        [StringLength(10)]
        [Unicode(false)]
        public string Command { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? Created { get; set; }
    }
}
