/*
 * Holds client-side state for the CRM pages: the current user, organisation and company, caches of
 * lookup arrays, fixed option lists, saved search and report filter values, a history of visited
 * records, and a stack of visited pages. The constructor sets empty defaults, translates several
 * option lists through the localizer, creates the caches, starts a one-minute timer and begins
 * loading the record history from browser local storage. AddToHistory edits the in-memory history
 * and marks it dirty. The timer then writes it back through saveHistory. AddPageToHistory pushes
 * page names that GetGoBackPage, PopBackPage and CanGoBack read or remove from the end.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Resources;
using SELVANO.Shared.Enum;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace SELVANO.Client.Services
{
    /// <summary>
    /// Mixes plain public fields with nested option types, so any holder of the instance can read
    /// and overwrite the current user, company and cache values directly.
    /// </summary>
    public class AppData
    {
        public string SideBarSelected;//ekstra menu
        public bool Startup;//Om appen netop er startet
        public string CurrentUserId;
        public string CurrentUserName;
        public string CurrentAspNetUserId;
        public Employee CurrentEmployee;
        public string CurrentAuthZeroUserId;
        public string CurrentOrganisation;
        public string CurrentOrganisation_id;
        public string CurrentTenantId;
        public string CurrentTabId;
        public string authority;
        public string clientid;
        public string SupportSessionID;
        private readonly NavigationManager navigationManager;

        public Guid? CurrentCompanyID;
        public Company CurrentCompany;//Nuværende kunde
        public Contact LeadContact;
        public string CurrentCompanyName;
        public string ChosenCompany;

        public string CurrentLead; //Bruges videreførsel af data til opret kunde
        public Licenseinfo Licenseinfo;
        public string[] menumessages;
        /// <summary>
        /// Static, so its value is shared by every AppData instance rather than stored per instance
        /// like CurrentTabId.
        /// </summary>
        public static string currentTab { get; set; }
        public CrmModule[] crmmodules;
        //listcache
        public List<CustomLists> CustomLists;
        public Relation[] RelationsCache;
        public Sequence UseSequence;
        public Activity newContractActivity;
        public SettingsGlobal SettingsGlobalCache;//Til at cache settings globalt
        public SalesModelStage[] SalesModelStageCache;
        public CampaignAcceptReason[] AcceptReasonCache;
        public CampaignRejectReason[] RejectReasonCache;
        public CampaignTargetStatus[] CampaignTargetStatusCache;
        public MergeTemplateCategory[] MergeTemplateCategoryCache;
        public Country[] CountryCache;
        public BusinessUnit[] BusinessUnitCache;
        public EmployeeRole[] EmployeeRoleCache;
        public OpportunityAcceptReason[] OpportunityAcceptReasonCache;
        public OpportunityRejectReason[] OpportunityRejectReasonCache;
        public List<EmployeeCacheItem> EmployeeCache;
        public List<EmployeeRecent> EmployeeRecentCache;
        public List<CampaignRecent> CampaignRecentCache;
        public List<InfoPickItem> InfoPickCache;
        /// <summary>
        /// Each Id holds the inclusive lower and upper employee count joined by an underscore,
        /// matching its DisplayName: "2_4" covers 2 through 4, and "1000_999999" covers 1000 and
        /// up. "-1" marks the group with no count given. These names are not run through the
        /// localizer.
        /// </summary>
        public List<CvrEmploymentCountGroup> CvrEmploymentGroups = new List<CvrEmploymentCountGroup>
        {
            new CvrEmploymentCountGroup{Id="-1",DisplayName="Uoplyst"},
            new CvrEmploymentCountGroup{Id="0_0",DisplayName="0"},
            new CvrEmploymentCountGroup{Id="1_1",DisplayName="1"},
            new CvrEmploymentCountGroup{Id="2_4",DisplayName="2-4"},
            new CvrEmploymentCountGroup{Id="5_9",DisplayName="5-9"},
            new CvrEmploymentCountGroup{Id="10_19",DisplayName="10-19"},
            new CvrEmploymentCountGroup{Id="20_49",DisplayName="20-49"},
            new CvrEmploymentCountGroup{Id="50_99",DisplayName="50-99"},
            new CvrEmploymentCountGroup{Id="100_199",DisplayName="100-199"},
            new CvrEmploymentCountGroup{Id="200_499",DisplayName="200-499"},
            new CvrEmploymentCountGroup{Id="500_999",DisplayName="500-999"},
            new CvrEmploymentCountGroup{Id="1000_999999",DisplayName="1000+"}
        };

        /// <summary>
        /// These display names are not passed to the localizer in the constructor, unlike the
        /// import lists below.
        /// </summary>
        public List<DocumentType> DocumentTypes = new List<DocumentType>
        {
            new DocumentType{Id="omail",DisplayName="Outlook Mail"},
            new DocumentType{Id="word",DisplayName="Word"},
            new DocumentType{Id="excel",DisplayName="Excel"}
        };

        public ProjectPartRole[] ProjectPartRolesCache;
        public ProjectPartPhase[] ProjectPartPhaseCache;
        public LeadSource[] LeadSourceCache;
        public ProjectType[] ProjectTypeCache;
        public Unit[] UnitCache;
        public ProductGroup[] ProductGroupCache;
        public ActivityCategory[] ActivityCategoryCache;
        public Currency[] CurrencyCache;
        public string returnUrl;

        //Sidebar treedata
        public List<TreeData> treedata = new List<TreeData>();
        /// <summary>
        /// Id is the integer value of the matching enumActivityType member written as a string, and
        /// Class is the icon CSS class. Meeting and Internal Meeting share one icon. The
        /// constructor replaces each TypeName with its localized text, so code that must find an
        /// entry after construction should match on Id.
        /// </summary>
        public List<ActivityTypeData> activityTypeData = new List<ActivityTypeData>
        {
            new ActivityTypeData { Class = "sf-icon-documents", TypeName = "File", Id = ((int)enumActivityType.File).ToString() },
            new ActivityTypeData { Class = "sf-icon-task", TypeName = "Task", Id = ((int)enumActivityType.Task).ToString() },
            new ActivityTypeData { Class = "sf-icon-phone", TypeName = "Phone", Id = ((int)enumActivityType.PhoneCall).ToString() },
            new ActivityTypeData { Class = "sf-icon-mail", TypeName = "Email", Id = ((int)enumActivityType.Email).ToString() },
            new ActivityTypeData { Class = "sf-icon-letter", TypeName = "Document", Id = ((int)enumActivityType.Document).ToString() },
            new ActivityTypeData { Class = "sf-icon-meeting", TypeName = "Meeting", Id = ((int)enumActivityType.Meeting).ToString() },
            new ActivityTypeData { Class = "sf-icon-analytics", TypeName = "Service", Id = ((int)enumActivityType.Service).ToString() },
            new ActivityTypeData { Class = "sf-icon-personal", TypeName = "Personal", Id = ((int)enumActivityType.Personal).ToString() },
            new ActivityTypeData { Class = "sf-icon-note", TypeName = "Note", Id = ((int)enumActivityType.Note).ToString() },
            new ActivityTypeData { Class = "sf-icon-prepare", TypeName = "Plan", Id = ((int)enumActivityType.Plan).ToString() },
            new ActivityTypeData { Class = "sf-icon-meeting", TypeName = "Internal Meeting", Id = ((int)enumActivityType.InternalMeeting).ToString() },
            new ActivityTypeData { Class = "sf-icon-holiday", TypeName = "Holiday", Id = ((int)enumActivityType.Holiday).ToString() },
            new ActivityTypeData { Class = "sf-icon-outlook", TypeName = "Outlook", Id = ((int)enumActivityType.Exchange).ToString() }
        };
        public class ActivityTypeData
        {
            public string Class { get; set; }
            public string TypeName { get; set; }
            public string Id { get; set; }
        }
        public class PartyType
        {
            public string TypeName { get; set; }
            public int Id { get; set; }
            public bool ForPhone { get; set; } //0 bit
            public bool ForMeeting { get; set; } //1 bit
            public bool ForMail { get; set; } //2 bit
        }
        /// <summary>
        /// Ids run 1 to 12. The three flags mark which kinds of activity offer the role: the four
        /// recipient roles are mail only, the attendee roles serve both meetings and phone calls,
        /// Organizer serves meetings only, and Regarding through Partner have no flag set. None of
        /// these names are translated.
        /// </summary>
        public List<PartyType> partyTypeData = new List<PartyType>
        {
            new PartyType { TypeName = "Sender", Id = 1 , ForMail = true, ForMeeting=false, ForPhone=false},
            new PartyType { TypeName = "ToRecipient", Id = 2, ForMail = true, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "CCRecipient", Id = 3, ForMail = true, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "BccRecipient", Id = 4, ForMail = true, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "RequiredAttendee", Id = 5, ForMail = false, ForMeeting=true, ForPhone=true },
            new PartyType { TypeName = "OptionalAttendee", Id = 6, ForMail = false, ForMeeting=true, ForPhone=true },
            new PartyType { TypeName = "Organizer", Id = 7, ForMail = false, ForMeeting=true, ForPhone=false },
            new PartyType { TypeName = "Regarding", Id = 8, ForMail = false, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "Owner", Id = 9, ForMail = false, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "Resource", Id = 10, ForMail = false, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "Customer", Id = 11, ForMail = false, ForMeeting=false, ForPhone=false },
            new PartyType { TypeName = "Partner", Id = 12, ForMail = false, ForMeeting=false, ForPhone=false },
        };

        public class CvrEmploymentCountGroup
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
        }

        /// <summary>
        /// The Id is the short key and DisplayName starts as a resource key that the constructor
        /// replaces with its localized text.
        /// </summary>
        public List<FileImportType> fileImportTypeData = new List<FileImportType>
        {
            new FileImportType { Id = "crm", DisplayName = "CRM Data" },
            new FileImportType { Id = "companies", DisplayName = "Companies" },
            new FileImportType { Id = "contacts", DisplayName = "Contacts" },
        };
        public class FileImportType
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
        }
        /// <summary>
        /// Keys for company imports. The constructor translates each DisplayName in place, and the
        /// Id stays untranslated.
        /// </summary>
        public List<FileImportUnique> fileImportUniqueCompanyData = new List<FileImportUnique>
        {
            new FileImportUnique { Id = "vat", DisplayName = "VATNumber" },
            new FileImportUnique { Id = "vatpo", DisplayName = "VATAndPoNumber" },
            new FileImportUnique { Id = "financekey", DisplayName = "FinanceKeyDebtorNumber" },
            new FileImportUnique { Id = "name", DisplayName = "CompanyName" },
            new FileImportUnique { Id = "namezip", DisplayName = "CompanyNameAndZip" },
            new FileImportUnique { Id = "namezipstreet", DisplayName = "CompanyNameAndZipAndStreet" },
            new FileImportUnique { Id = "phone", DisplayName = "Phone" }
        };

        /// <summary>
        /// The contact import list has just two keys, and the constructor translates their
        /// DisplayName in place too.
        /// </summary>
        public List<FileImportUnique> fileImportUniqueContactData = new List<FileImportUnique>
        {
            new FileImportUnique { Id = "name", DisplayName = "FirstAndLastName" },
            new FileImportUnique { Id = "mail", DisplayName = "Mail" }
        };

        public class FileImportUnique
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
        }

        public class DocumentType
        {
            public string Id { get; set; }
            public string DisplayName { get; set; }
        }

        private readonly IStringLocalizer<GlobalRes> Loc;
        public CrmContext crmContext;
        public Company comFromLeads;//Værdier en kunde fra leads
        public List<Company> leadsCompanyList;
        public List<Contact> leadsContactList;
        public Contact conFromLeads;//Værdier en kontakt fra leads        
        public readonly ILocalStorageService localStorage;
        private readonly HttpClient _httpClient;
        #region history
        /// <summary>
        /// Dirty flag: AddToHistory sets it, saveHistory clears it, and the timer callback reads it
        /// to decide whether a write to local storage is needed.
        /// </summary>
        private bool HistoryChanged = false; //Følger om der er kommet nye records til historikken siden sidste save
        public List<History>? HistoryCache;
        /// <summary>
        /// Kept in a field so the System.Threading.Timer stays referenced for the life of this
        /// object; a timer with no remaining reference can be garbage collected and stop firing.
        /// </summary>
        private Timer? historyTimer = null;
        #endregion
        public AppData(HttpClient http, NavigationManager navMgr, ILocalStorageService _localStorage, IStringLocalizer<GlobalRes> _localizer)
        {
            Startup = true;
            CurrentUserId = "";
            CurrentUserName = "";
            CurrentAspNetUserId = "";
            CurrentAuthZeroUserId = "";
            CurrentOrganisation = "";
            CurrentOrganisation_id = "";
            CurrentTenantId = "";
            CurrentTabId = "";
            CurrentLead = "";
            authority = "";
            clientid = "";
            SupportSessionID = "";
            crmContext = new CrmContext();
            Loc = _localizer;
            comFromLeads = new Company();
            leadsCompanyList = new List<Company>();
            leadsContactList = new List<Contact>();
            conFromLeads = new Contact();
            ToDoPeriod = "1";
            ToDoMine = true;
            PipelineMine = true;
            CompaniesToMerge = new List<Company>();
            ContactsToMerge = new List<Contact>();

            #region translations
            // The localizer indexer looks up each current name as a resource key and the result is
            // written back over it. Running this a second time on the same list would look up the
            // already translated text.
            foreach (var itm in activityTypeData)
            {
                itm.TypeName = Loc[itm.TypeName];
            }
            foreach (var itm in fileImportTypeData)
            {
                itm.DisplayName = Loc[itm.DisplayName];
            }
            foreach (var itm in fileImportUniqueCompanyData)
            {
                itm.DisplayName = Loc[itm.DisplayName];
            }
            foreach (var itm in fileImportUniqueContactData)
            {
                itm.DisplayName = Loc[itm.DisplayName];
            }
            #endregion

            #region cache
            UseSequence = new Sequence();//Brug sekvensnummer til de enkelte moduler
            localStorage = _localStorage;
            _httpClient = http;
            navigationManager = navMgr;
            EmployeeRecentCache = new List<EmployeeRecent>();
            CampaignRecentCache = new List<CampaignRecent>();
            EmployeeCache = new List<EmployeeCacheItem>();
            HistoryCache = new List<History>();
            InfoPickCache = new List<InfoPickItem>();
            // Fires first after 60000 ms and then every 60000 ms. It writes only when
            // HistoryChanged is set, so a minute with no AddToHistory call costs no storage write.
            historyTimer = new Timer(async stateInfo =>
            {
                if (HistoryChanged)
                {
                    await saveHistory();
                }
            }, new AutoResetEvent(false), 60000, 60000);
            // Must exist before any page calls AddPageToHistory, since those methods index into it
            // without a null check.
            previousPages = new List<string>();
            // Starts the local storage read. HistoryCache was already set to an empty list just
            // above, so the cache is usable before the read finishes and is then replaced by the
            // stored list.
            getHistory();//Hent historikken fra offline storage

            #endregion
        }

        /// <summary>
        /// Builds a relative route from the entity name and id, for example "company/view/"
        /// followed by the Guid. The false argument asks for in-app navigation without forcing a
        /// full page reload. A null id, or a name other than the four listed, leads to no
        /// navigation at all.
        /// </summary>
        public void Navigate(string entityName, Guid? id)
        {
            if (id != null)
            {
                switch (entityName)
                {
                    case "contact":
                        navigationManager.NavigateTo("contact/view/" + id, false);
                        break;
                    case "company":
                        navigationManager.NavigateTo("company/view/" + id, false);
                        break;
                    case "opportunity":
                        navigationManager.NavigateTo("opportunity/view/" + id, false);
                        break;
                    case "campaign":
                        navigationManager.NavigateTo("campaign/view/" + id, false);
                        break;
                    default:
                        break;
                }
            }
        }
        #region cache public methods
        /// <summary>
        /// Empties the list object in place. If that object was handed in through
        /// AddToInfoPicksCache, the caller's list is emptied as well.
        /// </summary>
        public void ClearInfoPickCache()
        {
            InfoPickCache.Clear();
        }
        /// <summary>
        /// Replaces the whole cache with the given list rather than appending to it. The cache and
        /// the caller share one list object, so later edits by either side show in both.
        /// </summary>
        public void AddToInfoPicksCache(List<InfoPickItem> newInfoPickItems)
        {
            InfoPickCache = newInfoPickItems;
        }
        /// <summary>
        /// Keeps one entry per employee ID. Revisiting an ID only refreshes Accessed to local time
        /// and leaves the stored FullName and IsTeam as they were first recorded.
        /// </summary>
        public void AddEmployeeRecent(Guid ID, string FullName, bool IsTeam)
        {
            if (EmployeeRecentCache.FirstOrDefault(s => s.ID == ID) is EmployeeRecent employeeRecent)
            {
                employeeRecent.Accessed = DateTime.Now;
            }
            else
            {
                EmployeeRecentCache.Add(new EmployeeRecent
                {
                    Accessed = DateTime.Now,
                    ID = ID,
                    FullName = FullName,
                    IsTeam = IsTeam
                });
            }
        }
        /// <summary>
        /// Same pattern as AddEmployeeRecent, keyed on campaign Id: a repeat visit refreshes
        /// Accessed and leaves Subject and Active unchanged.
        /// </summary>
        public void AddCampaignRecent(Guid id, string subject, bool active)
        {
            if (CampaignRecentCache.FirstOrDefault(s => s.Id == id) is CampaignRecent employeeRecent)
            {
                employeeRecent.Accessed = DateTime.Now;
            }
            else
            {
                CampaignRecentCache.Add(new CampaignRecent
                {
                    Accessed = DateTime.Now,
                    Id = id,
                    Subject = subject,
                    Active = active
                });
            }
        }
        #endregion

        #region history methods
        /// <summary>
        /// Keeps at most one entry per TargetID, whatever the entity. A null targetText adds or
        /// changes nothing. A repeat visit moves the entry's Time to now in UTC and refreshes its
        /// text. A first visit adds an entry with a new random ID and the user name "self".
        /// </summary>
        public void AddToHistory(string entity, Guid targetID, string targetText)
        {
            HistoryChanged = true;
            History? history = null;
            if (targetText != null)
            {
                if (HistoryCache.Count > 0)
                {
                    history = HistoryCache.FirstOrDefault(s => s.TargetID == targetID);
                }
                if (history != null)
                {
                    history.Time = DateTime.UtcNow;
                    history.TargetText = targetText;
                }
                else //Add new entry
                {
                    HistoryCache.Add(
                        new History
                        {
                            ID = Guid.NewGuid(),
                            Entity = entity,
                            TargetID = targetID,
                            TargetText = targetText,
                            Time = DateTime.UtcNow,
                            EmployeeUserName = "self"
                        });
                }
            }
        }
        /// <summary>
        /// The flag is cleared before the write. An AddToHistory call made while the write is
        /// pending sets it again, so the next timer tick saves those records too. The whole list is
        /// stored under the key "history", which getHistory reads back.
        /// </summary>
        public async Task saveHistory()
        {
            HistoryChanged = false;
            if (HistoryCache == null)
            {
                HistoryCache = new List<History>();
            }
            //Gem Historik i browserens lokale lagerplads
            await localStorage.SetItemAsync<List<History>>("history", HistoryCache);
        }
        /// <summary>
        /// After this method runs HistoryCache is never null: a missing stored value gives an empty
        /// list, and any exception while reading or deserializing from local storage is caught and
        /// also gives an empty list.
        /// </summary>
        public async Task getHistory()
        {
            try
            {
                //Hent cachen fra browserens lokale lagerplads
                var history = await localStorage.GetItemAsync<List<History>>("history");
                HistoryCache = history;
                if (HistoryCache == null) HistoryCache = new List<History>();
            }
            catch
            {
                HistoryCache = new List<History>(); //Ikke noget til rådighed i localstorage
            }
        }
        #endregion

        #region search
        /* Search text spots */
        public string CompanySearchText { get; internal set; }
        /// <summary>
        /// The setters are internal, so only code in this client assembly can store search values,
        /// while any code can read them.
        /// </summary>
        public string CompanySearchInfoText { get; internal set; }
        public Guid? CompanySearchRelation { get; internal set; }
        public bool CompanySearchMine { get; internal set; }
        public string ContactSearchText { get; internal set; }
        public string ContactSearchInfoText { get; internal set; }
        public bool ContactSearchMine { get; internal set; }
        public string LeadSearchText { get; internal set; }
        public string LeadSearchInfoText { get; internal set; }
        public bool LeadSearchMine { get; internal set; }
        public string OpportunitySearchText { get; internal set; }
        public string OpportunitySearchInfoText { get; internal set; }
        public bool OpportunitySearchMine { get; internal set; }
        public string ProjectSearchText { get; internal set; }
        public string ProjectSearchInfoText { get; internal set; }
        public bool ProjectSearchMine { get; internal set; }
        public string CampAddCompanySearchTradeCode { get; internal set; }
        public Guid? CampAddCompanySearchRelation { get; internal set; }
        public string CampAddCompanySearchInfoText { get; internal set; }
        public string CampAddCompanySearchText { get; internal set; }
        public bool? CampAddCompanySearchAdProtect { get; internal set; }
        public string CampAddContactSearchContactInfoText { get; internal set; }
        public string CampAddContactSearchCompanyInfoText { get; internal set; }
        public string CampAddContactSearchTitleText { get; internal set; }
        public string CampAddContactSearchText { get; internal set; }
        public Guid? CampAddContactSearchRelation { get; internal set; }
        public string CampAddContactSearchTradeCode { get; internal set; }
        public bool? CampAddContactSearchAdProtect { get; internal set; }
        public Guid? MyCallsCampaign { get; internal set; }
        public bool MyCallsClosed { get; internal set; }
        public string MyCallsCampaignName { get; internal set; }
        public string[] ScheduleUsers { get; internal set; }

        /// <summary>
        /// Plain fields, unlike the properties above, so any code holding the instance can set
        /// them. The constructor gives them their start values.
        /// </summary>
        public string ToDoPeriod;
        public bool ToDoMine;
        public bool PipelineMine;

        #endregion
        #region ReportSearch members
        /// <summary>
        /// Saved report filter values. Apart from the first two properties, these are internal
        /// fields readable and writable only inside this assembly.
        /// </summary>
        public Guid? reportCompanyParamRelation { get; internal set; }
        public string reportCompanyParamInfoText { get; internal set; }
        internal Guid? reportCompanyParamKAM;
        internal string reportCompanyParamCountry;
        internal DateTime? reportCompanyParamStart;
        internal Report currentReport;
        internal Guid? reportContactParamRelation;
        internal string reportContactParamInfoText;
        internal Guid? reportContactParamKAM;
        internal DateTime? reportContactParamStart;
        internal string reportProjectParamInfoText;
        internal Guid? reportProjectParamKAM;
        internal bool? reportProjectParamOpen;
        internal DateTime? reportProjectParamStart;
        internal string reportOpportunityParamInfoText;
        internal Guid? reportOpportunityParamKAM;
        internal bool? reportOpportunityParamOpen;
        internal bool? reportOpportunityParamWon;
        internal DateTime? reportOpportunityParamStart;
        internal DateTime? reportOpportunityParamEnd;
        internal string reportActivityParamInfoText;
        internal string reportActivityParamTypeList;
        internal DateTime? reportActivityParamEnd;
        internal DateTime? reportActivityParamStart;
        internal bool? reportActivityParamCompleted;
        internal Guid? reportActivityParamKAM;
        #endregion



        /// <summary>
        /// Both start as empty lists in the constructor, so callers can add to them without a null
        /// check.
        /// </summary>
        public List<Company> CompaniesToMerge;
        public List<Contact> ContactsToMerge;

        #region page history

        /// <summary>
        /// The last element is the current page and the one before it is the page to go back to.
        /// </summary>
        private List<string> previousPages;

        /// <summary>
        /// Appends the page name. Once the stack holds more than one entry, a name equal to the
        /// current last entry is not added again, so reloading the same page does not push a second
        /// copy.
        /// </summary>
        public void AddPageToHistory(string pageName)
        {
            if (previousPages.Count() > 1)
            {
                if (previousPages.ElementAt(previousPages.Count() - 1) != pageName) //Add only different pages
                {
                    previousPages.Add(pageName);
                }
            }
            else
            {
                previousPages.Add(pageName);
            }
        }
        public void ClearPageHistory()
        {
            previousPages.Clear();
        }
        /// <summary>
        /// Example: with ["/a", "/b", "/c"] this returns "/b" and removes "/c", leaving ["/a",
        /// "/b"] so "/b" is now current. With one or no entries nothing is removed and "/" is
        /// returned.
        /// </summary>
        public string GetGoBackPage()
        {

            if (previousPages.Count() > 1)
            {
                //Get the last one
                string previousPage = previousPages.ElementAt(previousPages.Count() - 2);
                //Remove last one
                previousPages.RemoveAt(previousPages.Count() - 1);
                return previousPage;
            }
            else
            {
                //Home
                return "/";
            }
        }
        /// <summary>
        /// With DoNotDecrement true it returns the last entry and leaves the stack as it is. With
        /// false and two or more entries it works like GetGoBackPage(). With false and exactly one
        /// entry it returns "" and removes nothing. An empty stack returns "/" in both modes.
        /// </summary>
        public string GetGoBackPage(bool DoNotDecrement)
        {
            if (previousPages.Count() > 0)
            {
                string previousPage = "";
                //Get the last one
                if (DoNotDecrement == false)
                {
                    if (previousPages.Count() > 1)
                    {
                        previousPage = previousPages.ElementAt(previousPages.Count() - 2);
                        //Remove last one
                        previousPages.RemoveAt(previousPages.Count() - 1);
                    }
                }
                else
                {
                    previousPage = previousPages.ElementAt(previousPages.Count() - 1);
                }
                return previousPage;
            }
            else
            {
                //Home
                return "/";
            }
        }

        /// <summary>
        /// Removes the current page from the top without returning anything. On an empty stack it
        /// does nothing.
        /// </summary>
        public void PopBackPage()
        {
            if (previousPages.Count() > 0)
            {
                previousPages.ElementAt(previousPages.Count() - 1);
                //Remove last one
                previousPages.RemoveAt(previousPages.Count() - 1);
            }
        }

        /// <summary>
        /// Uses the same more-than-one test as GetGoBackPage(), so a true result means that call
        /// will return a stored page rather than "/".
        /// </summary>
        public bool CanGoBack()
        {
            if (previousPages.Count() > 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Applies the same dirty check as the timer callback in the constructor and saves only
        /// when there are unsaved history changes.
        /// </summary>
        private async void bgb(Object stateInfo)
        {
            if (HistoryChanged == true)
            {
                await saveHistory();
            }
        }

        #endregion

        /// <summary>
        /// The constructor creates one instance with every flag false.
        /// </summary>
        public class Sequence
        {
            public bool UseInOpportunity { get; set; }
            public bool UseInProject { get; set; }
            public bool UseInQuote { get; set; }
            public bool AllowEditOpportunitySeq { get; set; }
            public bool AllowEditProjectSeq { get; set; }
            public bool AllowEditQuoteSeq { get; set; }
        }
    }

    /// <summary>
    /// Sidebar tree node. AppData.treedata starts as an empty list of these, and child entries use
    /// ChildTreeData, which has no activeUrl or nested children.
    /// </summary>
    public class TreeData
    {
        public string nodeId { get; set; }
        public string nodeText { get; set; }
        public string iconCss { get; set; }// for our menu
        public bool hasChild { get; set; }// for our menu 
        public string pid { get; set; }
        public string navigateUrl { get; set; }// for our menu
        public string activeUrl { get; set; }// for our menu
        public List<ChildTreeData> childTreeData { get; set; }// for our menu
    }
    public class ChildTreeData
    {
        public string nodeId { get; set; }
        public string nodeText { get; set; }
        public string iconCss { get; set; }// for our menu
        public bool hasChild { get; set; }// for our menu 
        public string pid { get; set; }
        public string navigateUrl { get; set; }// for our menu
    }

    /// <summary>
    /// AddEmployeeRecent creates these and sets Accessed from local time on each visit.
    /// </summary>
    public class EmployeeRecent
    {
        public DateTime Accessed { get; set; }
        public Guid ID { get; set; }
        public string FullName { get; set; }
        public bool IsTeam { get; set; }
    }
    /// <summary>
    /// AddCampaignRecent creates and refreshes these, keyed on Id.
    /// </summary>
    public class CampaignRecent
    {
        public DateTime Accessed { get; set; }
        public Guid Id { get; set; }
        public string Subject { get; set; }
        public bool Active { get; set; }
    }
    public class EmployeeCacheItem
    {
        public string Id { get; set; }
        public string FullName { get; set; }
    }
    /// <summary>
    /// AddToInfoPicksCache stores a list of these wholesale.
    /// </summary>
    public class InfoPickItem
    {
        public Guid ID { get; set; }
        public string Entity { get; set; }
        public string Text { get; set; }
        public bool IsActive { get; set; }
    }
    /// <summary>
    /// Holds the records currently in play across pages. Every property starts null because none
    /// has an initializer, and the nullable activity fields stay unset until a caller fills them.
    /// </summary>
    public class CrmContext
    {
        public Company company { get; set; }
        public Contact contact { get; set; }
        public Lead Lead { get; set; }
        public Project project { get; set; }
        public Opportunity opportunity { get; set; }
        public Campaign campaign { get; set; }
        public Activity activity { get; set; }
        public Employee employee { get; set; }
        public enumActivityType? activityType { get; set; }
        public DateTime? activityLocalStart { get; set; }
        public int? activityDuration { get; set; }
        public int? selectedrowindex { get; set; }
    }
}
