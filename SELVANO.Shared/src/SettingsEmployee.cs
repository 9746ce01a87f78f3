/*
 * Maps crm.SettingsEmployee, one row per employee keyed by the employee's Guid. It holds Exchange
 * connection values, sync switches, and a base time zone and language. The key doubles as the
 * foreign key to Employee, and BaseTimeZone is a string foreign key into TimeZoneLookup.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SettingsEmployee", Schema = "crm")]
    public partial class SettingsEmployee
    {
        [Key]
        public Guid Employee { get; set; }
        public bool ExchangeUse { get; set; }
        [StringLength(256)]
        public string? ExchangeUser { get; set; }
        [StringLength(256)]
        public string? ExchangePW { get; set; }
        [StringLength(256)]
        public string? ExchangeEnterPW { get; set; }
        [StringLength(256)]
        public string? ExchangeUrl { get; set; }
        public bool ExchangeAutoSyncMails { get; set; }
        public bool ExchangeSaveAttachments { get; set; }
        public bool ExchangeSaveMailAsDocument { get; set; }
        public bool ExchangeAutoSyncCalendar { get; set; }
        /// <summary>
        /// These nullable flags have a third state, null, besides true and false, and code reading
        /// them must decide what null means.
        /// </summary>
        public bool? ExchangeSyncAppointmentBody { get; set; }
        public bool? ExchangeReset { get; set; }
        public bool ExchangeAutoSyncContacts { get; set; }
        public bool ExchangeSyncMyParticipants { get; set; }
        [StringLength(50)]
        public string? BaseTimeZone { get; set; }
        [StringLength(5)]
        public string? BaseLanguage { get; set; }
        public bool? ExchangeAutoSyncUsers { get; set; }
        [StringLength(256)]
        public string? ExchangeSyncSharedFolders { get; set; }
        public bool? OnboardingCompleted { get; set; }
        public bool ExchangeOneWayAppointmentSync { get; set; }

        /// <summary>
        /// When set, BaseTimeZone must match a TimeZoneLookup key. Null leaves this navigation
        /// empty.
        /// </summary>
        [ForeignKey("BaseTimeZone")]
        [InverseProperty("SettingsEmployees")]
        public virtual TimeZoneLookup? BaseTimeZoneNavigation { get; set; }
        [ForeignKey("Employee")]
        [InverseProperty("SettingsEmployees")]
        public virtual Employee EmployeeNavigation { get; set; } = null!;
    }
}
