/*
 * Maps crm.SyncJobState, an int-keyed row recording when a sync last started, last finished and
 * last finished with an error. Each is a nullable SQL datetime that stays null until first set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SyncJobState", Schema = "crm")]
    public partial class SyncJobState
    {
        [Key]
        public int ID { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSyncStarted { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSyncFinished { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSyncFinishedWithError { get; set; }
    }
}
