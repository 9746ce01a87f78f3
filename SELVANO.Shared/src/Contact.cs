/*
 * Maps a person in crm.Contact (name, job, contact details and audit fields) to EF Core. It links
 * the person to an employing company, to the Employee referenced by KAM, to another contact as
 * manager, and to the many records that point back to it. The constructor fills every navigation
 * collection with an empty HashSet, so a new instance can gain related items before it is saved.
 * Email and phone setters turn blank input into null before storing it, which lets the
 * [EmailAddress] and [Phone] checks accept an empty field.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Each Index attribute names an index on a single column. None is marked unique, so several
    /// contacts may share an e-mail address or a name.
    /// </summary>
    [Table("Contact", Schema = "crm")]
    [Index(nameof(Email1), Name = "IX_Contact_EMail1")]
    [Index(nameof(Email2), Name = "IX_Contact_EMail2")]
    [Index(nameof(EmailPersonal), Name = "IX_Contact_EMailPersonal")]
    [Index(nameof(FirstNames), Name = "IX_Contact_FirstNames")]
    [Index(nameof(KAM), Name = "IX_Contact_KAM")]
    [Index(nameof(LastNames), Name = "IX_Contact_LastNames")]
    [Index(nameof(EmployingCompany), Name = "IX_Contact_EmployingCompany")]
    public class Contact
    {
        /// <summary>
        /// Starting every collection empty means code can call Add on a fresh contact without
        /// checking for null first.
        /// </summary>
        public Contact()
        {
            ActTasks = new HashSet<ActTask>();
            Activities = new HashSet<Activity>();
            ActivityParties = new HashSet<ActivityParty>();
            CampaignTargets = new HashSet<CampaignTarget>();
            ContactTeams = new HashSet<ContactTeam>();
            ContactTrackNextContactNavigations = new HashSet<ContactTrack>();
            ContactTrackPrevContactNavigations = new HashSet<ContactTrack>();
            InfoTags = new HashSet<InfoTag>();
            InverseManagerNavigation = new HashSet<Contact>();
            Opportunities = new HashSet<Opportunity>();
            ProjectParts = new HashSet<ProjectPart>();
            Projects = new HashSet<Project>();
            ContactSyncs = new HashSet<ContactSync>();
        }

        [Key]
        public Guid ID { get; set; }
        [StringLength(256)]
        public string FirstNames { get; set; }
        [StringLength(256)]
        public string LastNames { get; set; }
        [StringLength(256)]
        public string FriendlyName { get; set; }
        /// <summary>
        /// Nullable, so a contact may have no employer. It is the foreign key behind
        /// EmployingCompanyNavigation, and Company.Contacts lists the contacts whose value matches
        /// that company.
        /// </summary>
        public Guid? EmployingCompany { get; set; }
        [StringLength(256)]
        public string Title { get; set; }
        [StringLength(256)]
        public string JobDescription { get; set; }
        public byte[] Tstamp { get; set; }
        [StringLength(256)]
        private string _Email1;

        [EmailAddress]
        public string Email1 
        { 
            get{ return _Email1; } 
            set{ _Email1 = string.IsNullOrWhiteSpace(value) ? null : value;}
        }

        [StringLength(256)]
        private string _Email2;

        [EmailAddress]
        public string Email2 
        { 
            get{ return _Email2; } 
            set{ _Email2 = string.IsNullOrWhiteSpace(value) ? null : value;}
        }
        [StringLength(256)]
        private string _EmailPersonal;

        [EmailAddress]
        public string EmailPersonal 
        { 
            get{ return _EmailPersonal; } 
            set{ _EmailPersonal = string.IsNullOrWhiteSpace(value) ? null : value;}
        }
        public Guid? KAM { get; set; }
        [StringLength(20)]
        private string _PhoneDirect;

        [Phone]
        public string PhoneDirect 
        { 
            get{ return _PhoneDirect; } 
            // The phone fields follow the same blank-to-null rule. [Phone] also accepts null, so
            // an empty number passes, while a non-blank value must still look like a phone number.
            set{ _PhoneDirect = string.IsNullOrWhiteSpace(value) ? null : value;}
        }
        [StringLength(20)]
        private string _PhoneHome;

        [Phone]
        public string PhoneHome 
        { 
            get{ return _PhoneHome; } 
            set{ _PhoneHome = string.IsNullOrWhiteSpace(value) ? null : value;}
        }
        [StringLength(24)]
        public string Salutation { get; set; }
        [StringLength(24)]
        public string Gender { get; set; }
        [StringLength(12)]
        public string PreferredLanguage { get; set; }

        /// <summary>
        /// The date column type keeps only the calendar day, so any time part set here is not
        /// stored.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? EmploymentStart { get; set; }

        [Column(TypeName = "date")]
        public DateTime? EmploymentEnd { get; set; }

        /// <summary>
        /// CreatedOn and UpdatedOn use the datetime type rather than date, so the time of day is
        /// kept. Nothing in this class sets them.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? CreatedOn { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? UpdatedOn { get; set; }
        [StringLength(256)]
        public string CreatedBy { get; set; }
        [StringLength(256)]
        public string UpdatedBy { get; set; }
        [StringLength(256)]
        public string FullName { get; set; }
        [StringLength(13)]
        public string EAN { get; set; }
        public bool NoMassMail { get; set; }
        public Guid? OriginalID { get; set; }
        [StringLength(4000)]
        public string Description { get; set; }
        /// <summary>
        /// Self-reference: Manager holds another contact's ID, or null when there is no manager.
        /// </summary>
        public Guid? Manager { get; set; }
        [StringLength(256)]
        public string Spouse { get; set; }
        [StringLength(256)]
        public string Social { get; set; }
        [StringLength(256)]
        public string SubDepartment { get; set; }
        [StringLength(256)]
        public string WarningText { get; set; }
        [StringLength(20)]
        private string _PhoneMobile;

        [Phone]
        public string PhoneMobile 
        { 
            get{ return _PhoneMobile; } 
            set{ _PhoneMobile = string.IsNullOrWhiteSpace(value) ? null : value;}
        }
        public bool Retired { get; set; }

        [ForeignKey(nameof(EmployingCompany))]
        [InverseProperty(nameof(Company.Contacts))]
        public virtual Company EmployingCompanyNavigation { get; set; }
        [ForeignKey(nameof(KAM))]
        [InverseProperty(nameof(Employee.Contacts))]
        public virtual Employee KAMNavigation { get; set; }
        /// <summary>
        /// ManagerNavigation and InverseManagerNavigation form one self-referencing pair. The
        /// InverseProperty names tie them together, so the collection holds the contacts whose
        /// Manager equals this contact's ID.
        /// </summary>
        [ForeignKey(nameof(Manager))]
        [InverseProperty(nameof(Contact.InverseManagerNavigation))]
        public virtual Contact ManagerNavigation { get; set; }
        [InverseProperty(nameof(ActTask.ContactNavigation))]
        public virtual ICollection<ActTask> ActTasks { get; set; }
        [InverseProperty(nameof(Activity.ContactNavigation))]
        public virtual ICollection<Activity> Activities { get; set; }
        [InverseProperty(nameof(ActivityParty.ContactNavigation))]
        public virtual ICollection<ActivityParty> ActivityParties { get; set; }
        [InverseProperty(nameof(CampaignTarget.ContactNavigation))]
        public virtual ICollection<CampaignTarget> CampaignTargets { get; set; }
        [InverseProperty(nameof(ContactTeam.ContactNavigation))]
        public virtual ICollection<ContactTeam> ContactTeams { get; set; }
        /// <summary>
        /// ContactTrack has two Contact references, so each collection names its partner
        /// explicitly. This one collects tracks where this contact is the NextContact, and the next
        /// one collects tracks where it is the PrevContact. Without these attributes EF Core could
        /// not tell the two relationships apart.
        /// </summary>
        [InverseProperty(nameof(ContactTrack.NextContactNavigation))]
        public virtual ICollection<ContactTrack> ContactTrackNextContactNavigations { get; set; }
        [InverseProperty(nameof(ContactTrack.PrevContactNavigation))]
        public virtual ICollection<ContactTrack> ContactTrackPrevContactNavigations { get; set; }
        [InverseProperty(nameof(InfoTag.ContactNavigation))]
        public virtual ICollection<InfoTag> InfoTags { get; set; }
        [InverseProperty(nameof(Contact.ManagerNavigation))]
        public virtual ICollection<Contact> InverseManagerNavigation { get; set; }
        [InverseProperty(nameof(Opportunity.ContactNavigation))]
        public virtual ICollection<Opportunity> Opportunities { get; set; }
        [InverseProperty(nameof(ProjectPart.ContactNavigation))]
        public virtual ICollection<ProjectPart> ProjectParts { get; set; }
        [InverseProperty(nameof(Project.ContactNavigation))]
        public virtual ICollection<Project> Projects { get; set; }
        [InverseProperty(nameof(ContactSync.ContactNavigation))]
        public virtual ICollection<ContactSync> ContactSyncs { get; set; }
    }
}
