/*
 * Maps crm.SettingsGlobal, application-wide switches and defaults keyed by an int ID. They cover
 * mail sync and tracking values, activity and calendar behaviour, Teams use per record type, owner
 * defaults for new companies and contacts, a default tax percent and the business year start. Each
 * property is a plain column; nothing here limits the table to one row or checks the values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("SettingsGlobal", Schema = "crm")]
    public partial class SettingsGlobal
    {
        [Key]
        [Column("ID")]
        public int Id { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? TrackPassword { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? TrackEnterPassword { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? SelfMailDomain { get; set; }
        public bool SyncAllMails { get; set; }
        public bool AllowInvitationsToExternal { get; set; }
        public int ActivitiesCloseAfterDays { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string? InternalSupport { get; set; }
        public bool CheckActivityCategoryOnSave { get; set; }
        /// <summary>
        /// [Required] makes EF Core map this column as NOT NULL despite the bool? type, so saving
        /// null is rejected.
        /// </summary>
        [Required]
        public bool? CheckContactOnSave { get; set; }
        public bool ShowLocationInCalendar { get; set; }
        public int DefaultDurationMeeting { get; set; }
        public int DefaultDurationPhoneCall { get; set; }
        public bool UseTeamsOnCompany { get; set; }
        public bool UseTeamsOnContact { get; set; }
        public bool MarkOverdueInCal { get; set; }
        public bool ShowOverdueInToDo { get; set; }
        public bool SetNoOwnerOnNewCompany { get; set; }
        public bool SetNoOwnerOnNewContact { get; set; }
        [StringLength(50)]
        [Unicode(false)]
        public string? ExchangeSubFolderForSync { get; set; }
        /// <summary>
        /// decimal(18, 4) keeps up to four decimal places, for example 25.1250.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal DefaultTaxPercent { get; set; }
        public bool NotifyOwnerOnActivityChange { get; set; }
        [StringLength(5)]
        [Unicode(false)]
        public string? BaseLanguageServerSide { get; set; }
        /// <summary>
        /// The business year start is held as separate year and month integers. Nothing here checks
        /// that the month lies between 1 and 12.
        /// </summary>
        public int BusinessYearStartYear { get; set; }
        public int BusinessYearStartMonth { get; set; }
        /// <summary>
        /// The Column attributes give the FP spelling because the property names end in Fp and
        /// would otherwise be used as the column names.
        /// </summary>
        [Column("ShowInfoTagsOnCompanyFP")]
        public bool ShowInfoTagsOnCompanyFp { get; set; }
        [Column("ShowInfoTagsOnContactFP")]
        public bool ShowInfoTagsOnContactFp { get; set; }
        [Column("ShowContactOwnersOnCompanyFP")]
        public bool ShowContactOwnersOnCompanyFp { get; set; }
        public bool CheckOnCreateCompany { get; set; }
        public bool CheckOnCreateContact { get; set; }
        public bool AllowCreateMailActivity { get; set; }
        public bool UseTeamsOnProject { get; set; }
        public bool IncomingMailsAsOpen { get; set; }
        public bool ShowSalesLinePeriod { get; set; }
        public bool ShowOverdueOnHome { get; set; }
        public bool ConfidentiaDocsOn { get; set; }
        public bool DisallowEditingOldActivities { get; set; }
        [Column("SyncWithCVR")]
        public bool SyncWithCvr { get; set; }
        public bool ForceCloseCommentsOnLostOpportunity { get; set; }
    }
}
