/*
 * Maps crm.SettingsUserNot2beUsed, a row keyed by CrmEmployee that holds mail settings for three
 * routes. These are Exchange (user, password pair, URL and sync switches), POP/IMAP (server, port,
 * type, logon, SSL and folder names) and SMTP sending. It also holds time zone, language,
 * onboarding and app id values. No navigation properties are declared, so from this side EF Core
 * links it to no other entity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("SettingsUserNot2beUsed", Schema = "crm")]
    public partial class SettingsUserNot2beUsed
    {
        /// <summary>
        /// CrmEmployee is the Guid key, so there is at most one row per value. Unlike
        /// SettingsEmployee, it is not declared as a foreign key here.
        /// </summary>
        [Key]
        public Guid CrmEmployee { get; set; }
        /// <summary>
        /// Most strings here are varchar through Unicode(false) with a 255 limit, while POPIMAPName
        /// and the two IMAP folder names stay Unicode.
        /// </summary>
        [StringLength(255)]
        [Unicode(false)]
        public string? SMTPSender { get; set; }
        public bool CalendarICalToSelf { get; set; }
        public bool ExchangeUse { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? ExchangeUser { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? ExchangePW { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? ExchangeEnterPW { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? ExchangeUrl { get; set; }
        public bool ExchangeAutoSyncMails { get; set; }
        public bool ExchangeSaveAttachments { get; set; }
        public bool ExchangeSaveMailAsDocument { get; set; }
        public bool ExchangeAutoSyncCalendar { get; set; }
        public bool ExchangeAutoSyncTasks { get; set; }
        public bool POPIMAPUse { get; set; }
        [StringLength(255)]
        public string? POPIMAPName { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? POPIMAPAddress { get; set; }
        public int? POPIMAPType { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? POPIMAPServer { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? POPIMAPLogonName { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? POPIMAPPW { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? POPIMAPEnterPW { get; set; }
        /// <summary>
        /// Port numbers are nullable ints with no range check here, so values outside 1 to 65535
        /// pass the model.
        /// </summary>
        public int? POPIMAPPort { get; set; }
        public bool? POPIMAPSSL { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? SMTPServer { get; set; }
        public bool? SMTPRequiresAuthentication { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? SMPTLogonName { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? SMTPPW { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? SMTPEnterPW { get; set; }
        public int? SMTPPort { get; set; }
        public bool? SMTPSSL { get; set; }
        [StringLength(255)]
        public string? IMAPSentFolder { get; set; }
        [StringLength(255)]
        public string? IMAPInboxFolder { get; set; }
        /// <summary>
        /// Nullable flags sit beside plain bools, and for these null is read as a distinct state
        /// from false.
        /// </summary>
        public bool? ExchangeSyncAppointmentBody { get; set; }
        public bool? ExchangeReset { get; set; }
        public bool ExchangeAutoSyncContacts { get; set; }
        public bool ExchangeSyncMyParticipants { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? BaseTimeZone { get; set; }
        [StringLength(5)]
        [Unicode(false)]
        public string? BaseLanguage { get; set; }
        public bool? ExchangeAutoSyncUsers { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? ExchangeSyncSharedFolders { get; set; }
        public bool? OnboardingCompleted { get; set; }
        public bool ExchangeSyncPhoneCalls { get; set; }
        public bool ExchangeOneWayAppointmentSync { get; set; }
        /// <summary>
        /// AppIdEnter and AppId form a varchar pair like the Exchange PW and EnterPW pairs. This
        /// class sets no rule linking the two values.
        /// </summary>
        [StringLength(255)]
        [Unicode(false)]
        public string? AppIdEnter { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? AppId { get; set; }
    }
}
