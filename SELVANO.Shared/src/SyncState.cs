/*
 * Maps crm.SyncState, one row per employee Guid holding sync bookkeeping. This covers varchar
 * state strings for inbox, sent items, calendar, tasks and contacts with no length limit, the last
 * error text and time, and datetime stamps for the last sync runs and the two server times.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("SyncState", Schema = "crm")]
    public partial class SyncState
    {
        [Key]
        public Guid Employee { get; set; }
        /// <summary>
        /// Nothing in this class interprets these state strings, and each may be null.
        /// </summary>
        [Unicode(false)]
        public string? Inbox { get; set; }
        [Unicode(false)]
        public string? SentItems { get; set; }
        [Unicode(false)]
        public string? Calendar { get; set; }
        [Unicode(false)]
        public string? Tasks { get; set; }
        /// <summary>
        /// All stamps are SQL datetime, which starts at 1753 and rounds to about 3 ms, so
        /// DateTime.MinValue cannot be stored.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? ErrorMailSent { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ExchangeServerTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? SkyViewServerTime { get; set; }
        [Unicode(false)]
        public string? Contacts { get; set; }
        [Unicode(false)]
        public string? LastError { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastErrorTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSyncTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastContactSync { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastUserSync { get; set; }
    }
}
