/*
 * Maps a queue row with an integer key, nullable activity and user Guids, a command of up to 10
 * non-Unicode characters, and a creation time. The class has no navigations, so neither Guid forms
 * an EF Core relationship here.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActivityInternalSyncQueue", Schema = "crm")]
    public class ActivityInternalSyncQueue
    {
        [Key]
        public int ID { get; set; }
        public Guid? ActivityID { get; set; }
        public Guid? CrmUserID { get; set; }
        [StringLength(10)]
        [Unicode(false)]
        public string Command { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? Created { get; set; }
    }
}
