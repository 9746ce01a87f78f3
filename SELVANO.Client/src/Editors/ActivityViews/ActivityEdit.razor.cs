/*
 * Backs the activity edit page. It either loads an existing activity and its parties from the web
 * API, or builds a new activity prefilled from the shared CRM context in AppData. The user can
 * then edit, reschedule, save, delete, add parties or attach documents. Start and Finish are
 * stored in UTC on the activity and shown in local time through LocalStart and LocalFinish, whose
 * getters also refresh Duration. Saving goes through TrySave, which PUTs an existing activity or
 * POSTs a new one and then reloads it from the server. The navigation and add-party actions, and
 * upload on a new activity, call TrySave first and stop when it returns false.
 */
using BlazorDialog;
using SELVANO.Client.Helpers;
using SELVANO.Client.Pages.Documents;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;

using SELVANO.Shared.Models;
using SELVANO.Client.Resources;
using System.Net.Http.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;

using Microsoft.AspNetCore.Components;
using SELVANO.Client.Pages.Frames;
using Microsoft.Extensions.Localization;
using System.Globalization;

namespace SELVANO.Client.Pages.Editors.ActivityViews
{
    public partial class ActivityEdit
    {
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        IBlazorDialogService dialogService { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        AppData appData { get; set; }
        [Inject]
        HttpClient Http { get; set; }

        /// <summary>
        /// Route value: "new" when creating, otherwise the activity's GUID text. TrySave replaces
        /// "new" with the server-assigned ID, so later saves take the PUT path.
        /// </summary>
        [Parameter]
        public string ActivityId { get; set; }
        SfTab tabs;

        /// <summary>
        /// Type -1 means no activity type is chosen yet; GetHeader skips the type-name lookup for
        /// it.
        /// </summary>
        private Activity activity = new Activity() { Type = -1};
        private CompanyPick companyPick { get; set; }
        private ContactPick contactPick { get; set; }
        private OpportunityPick opportunityPick { get; set; }
        private ProjectPick projectPick { get; set; }
        private SfMenu<MenuItem> MenuObj;
        SfGrid<ActivityParty> GridParties;
        SfGrid<Document> GridDocs;

        ActivityParty[] parties;
        PartyPopEdit partyPopEdit;
        CreateDocumentDlg createDocumentDlg;
        UploadDocumentDlg UploadDlg;
        DownloadDocument downloadDoc;
        bool IsLoadingSaveMain;
        bool IsLoadingSave;
        bool IsLoadingSaveParty;
        bool IsLoadingSavePartyAgain;
        /// <summary>
        /// Set by SaveNew and cleared by SaveAndAddParty; while true, TrySave raises IsLoadingSave
        /// for the length of the save.
        /// </summary>
        bool ISsaveNew;

        CrmModule module;
        /// <summary>
        /// True only when a module named "TimeTrack" exists in appData.crmmodules and is enabled.
        /// </summary>
        bool timetrack;
        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>() { { "rows", "16" } };

        public class LocationField
        {
            public string ID { get; set; }
            public string Text { get; set; }
        }
        /// <summary>
        /// Location dropdown options; ID and Text are the same localized string, so the selected
        /// value is that text. LocationChanged recognises the third option by its trailing "..".
        /// </summary>
        public List<LocationField> LocationFields = new List<LocationField>();

        /// <summary>
        /// Null while Start is unset (MinValue). Reading also recomputes Duration from Finish minus
        /// Start. Setting converts to UTC and moves Finish by the stored Duration, so the length is
        /// kept. Example: 9:00–10:30 gives Duration 90; setting 14:00 makes Finish 15:30. Assigning
        /// null is ignored.
        /// </summary>
        public DateTime? LocalStart
        {
            get
            {
                if (activity.Start > DateTime.MinValue)
                {
                    activity.Duration = (activity.Finish - activity.Start).TotalMinutes;
                    return activity.Start.ToLocalTime();

                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    activity.Start = value.Value.ToUniversalTime();
                    activity.Finish = activity.Start.AddMinutes((double)activity.Duration);
                }
            }
        }
        /// <summary>
        /// Setting converts to UTC and never lets Finish precede Start. Example: with Start 10:00,
        /// setting 9:00 clamps Finish to 10:00 and Duration becomes 0. Otherwise Duration is
        /// recomputed from the new Finish.
        /// </summary>
        public DateTime? LocalFinish
        {
            get
            {
                if (activity.Finish > DateTime.MinValue)
                {
                    activity.Duration = (activity.Finish - activity.Start).TotalMinutes;
                    return activity.Finish.ToLocalTime();

                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    activity.Finish = value.Value.ToUniversalTime();
                    if (activity.Finish < activity.Start)
                    {
                        activity.Finish = activity.Start;
                    }
                    activity.Duration = (activity.Finish - activity.Start).TotalMinutes;
                }
            }
        }

        /// <summary>
        /// Rebuilds the value with Kind Utc, ignoring the input's own Kind and dropping fractions
        /// of a second, then converts to local time. So 12:00:00 Unspecified is treated as 12:00
        /// UTC.
        /// </summary>
        public DateTime GetLocalTime(DateTime globalTime)
        {
            DateTime utc = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, globalTime.Hour, globalTime.Minute, globalTime.Second, DateTimeKind.Utc);
            return utc.ToLocalTime();
        }
        /// <summary>
        /// Acts only when the chosen value ends with "..". It then replaces Location with the
        /// contact's name and the company's name, street, zip and city. Each name is cut to 50
        /// characters and the whole text to 255. Any other choice leaves Location as bound.
        /// </summary>
        void LocationChanged(ChangeEventArgs<string, LocationField> args)
        {
            if (args.Value != null && args.Value.EndsWith(".."))
            {
                string val = "";
                if (activity.ContactNavigation != null)
                {
                    val += Utils.TruncateWithEllipsis(activity.ContactNavigation.FullName, 50) + " ";
                }
                if (activity.CompanyNavigation != null)
                {
                    val += Utils.TruncateWithEllipsis(activity.CompanyNavigation.Name, 50) + " " + activity.CompanyNavigation.Street + " " + activity.CompanyNavigation.Zip + " " + activity.CompanyNavigation.City;
                }
                val = Utils.TruncateWithEllipsis(val, 255);
                activity.Location = val;
            }
        }
        /// <summary>
        /// Returns "" until Start is set; otherwise returns the local start in the short "g"
        /// date/time pattern, prefixed by the type name when a type is chosen.
        /// </summary>
        string GetHeader()
        {

            // DefaultThreadCurrentCulture may be null, in which case ToString falls back to the
            // current culture.
            CultureInfo currentCulture = CultureInfo.DefaultThreadCurrentCulture;


            if (activity != null && activity.Start > DateTime.MinValue)
            {


                if (activity.Type != -1)
                {
                    // Type IDs are held as strings in activityTypeData, so the int Type is
                    // compared via ToString.
                    string atype = appData.activityTypeData.First(s => s.Id == activity.Type.ToString()).TypeName + ": ";
                    return atype + activity.Start.ToLocalTime().ToString("g", currentCulture);
                }
                return activity.Start.ToLocalTime().ToString("g", currentCulture);
            }
            return "";
        }
        /// <summary>
        /// Fills the location options, loads activity categories once into the shared cache, then
        /// builds or loads the activity. A pending contract activity in AppData overrides both
        /// paths.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            LocationFields = new List<LocationField>();
            LocationFields.Add(new LocationField() { ID = Loc["Office"], Text = Loc["Office"] });
            LocationFields.Add(new LocationField() { ID = Loc["Customer"], Text = Loc["Customer"] });
            LocationFields.Add(new LocationField() { ID = Loc["Fetch.."], Text = Loc["Fetch.."] });
            if (appData.ActivityCategoryCache == null)
            {
                appData.ActivityCategoryCache = await Http.GetFromJsonAsync<ActivityCategory[]>("api/ActivityCategories");
            }

            if (ActivityId == "new")
            {
                // Defaults: Start is now and Finish a year later; the CRM context values below
                // override these where present.
                activity = new Activity();
                activity.Type = -1;
                activity.Start = DateTime.Now;
                activity.Finish = activity.Start.AddYears(1);
                if (appData.crmContext.company != null)
                {
                    activity.Company = appData.crmContext.company.ID;
                    activity.CompanyNavigation = appData.crmContext.company;
                }
                if (appData.crmContext.contact != null)
                {
                    activity.Contact = appData.crmContext.contact.ID;
                    activity.ContactNavigation = appData.crmContext.contact;
                }
                if (appData.crmContext.project != null)
                {
                    activity.Project = appData.crmContext.project.ID;
                    activity.ProjectNavigation = appData.crmContext.project;
                }
                if (appData.crmContext.opportunity != null)
                {
                    activity.Opportunity = appData.crmContext.opportunity.ID;
                    activity.OpportunityNavigation = appData.crmContext.opportunity;
                }
                if (appData.crmContext.employee != null)
                {
                    activity.Owner = appData.crmContext.employee.ID;
                    activity.OwnerNavigation = appData.crmContext.employee;
                }
                if (appData.crmContext.activityType != null)
                {
                    activity.Type = (int)appData.crmContext.activityType;
                }
                // The context holds a local start; converting to UTC matches how Start is stored.
                if (appData.crmContext.activityLocalStart != null)
                {
                    activity.Start = ((DateTime)appData.crmContext.activityLocalStart).ToUniversalTime();
                }
                // Finish is derived from the possibly replaced Start, e.g. a context duration of
                // 30 gives Finish = Start + 30 minutes.
                if (appData.crmContext.activityDuration != null)
                {
                    activity.Finish = activity.Start.AddMinutes((double)appData.crmContext.activityDuration);
                }

            }
            else
            {
                activity = await Http.GetFromJsonAsync<Activity>("/api/activities/{" + ActivityId + "}");
                // An empty parties list becomes null, the same rule PartyDataChanged applies.
                ActivityParty[] tparties = await Http.GetFromJsonAsync<ActivityParty[]>("api/activityparties/partiesforactivity/" + ActivityId.ToUpper());
                if (tparties.Length == 0)
                {
                    parties = null;
                }
                else
                {
                    parties = tparties;
                }
                // Only an existing activity's page is recorded in history; a new one is not.
                appData.AddPageToHistory(navigationManager.Uri);
            }
            // Consumed here by setting it to null, so the pending activity is applied once only.
            if(appData.newContractActivity != null)
            {
                activity = appData.newContractActivity;
                appData.newContractActivity = null;
            }
            module = appData.crmmodules.Where(m => m.ModuleName.Equals("TimeTrack")).FirstOrDefault();
            if(module != null)
            {
                if (module.Enabled == true)
                {
                    timetrack = true;
                }
            }

        }

        /// <summary>
        /// Form submit path. It defaults the owner to the current employee. An existing activity is
        /// PUT and the page navigates back on success; on failure the response body is shown as
        /// "message;title". A new activity is POSTed without checking the response, then the page
        /// navigates back.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (activity.Owner == null)
            {
                activity.Owner = appData.CurrentEmployee.ID;
            }
            IsLoadingSaveMain = true;
            if (ActivityId != "new")
            {
                var httpResponse = await Http.PutAsJsonAsync("/api/activities/" + $"{activity.ID}", activity);

                if (httpResponse.IsSuccessStatusCode)
                {
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                }
                else
                {
                    string errorContent = await httpResponse.Content.ReadAsStringAsync();
                    await dialogService.ShowDialog<string>("alert-dialog", errorContent + ";" + "Error on save");
                }
            }
            else
            {
                if (activity.Contract != null)
                {
                    // For a contract activity, navigation to the contract view is requested before
                    // the POST and the go-back navigation that follows.
                    navigationManager.NavigateTo("/contract/view/" + activity.Contract.ToString());
                }
                string ss = "api/activities";
                await Http.PostAsJsonAsync(ss, activity);
                navigationManager.NavigateTo(appData.GetGoBackPage(true));
            }
            // Reached after navigation as well, so the spinner flag is cleared in every path.
            IsLoadingSaveMain = false;
        }
        /// <summary>
        /// Company.Value requires a linked company; the save must succeed before leaving the page.
        /// </summary>
        protected async Task GotoCompany()
        {
            if (!await TrySave()) return;
            navigationManager.NavigateTo("company/view/" + activity.Company.Value.ToString().ToUpper());
        }
        /// <summary>
        /// Re-reads the parties after the party editor changes them, mapping an empty result to
        /// null.
        /// </summary>
        protected async Task PartyDataChanged()
        {
            ActivityParty[] tparties = await Http.GetFromJsonAsync<ActivityParty[]>("api/activityparties/partiesforactivity/" + ActivityId.ToUpper());
            if (tparties.Length == 0)
            {
                parties = null;
            }
            else
            {
                parties = tparties;
            }
        }
        /// <summary>
        /// Flags the activity as having a document before saving it.
        /// </summary>
        protected async Task MarkHasDocumentAndSave()
        {
            activity.HasDocument = true;
            await Save();
        }
        protected async Task SaveNew()
        {
            ISsaveNew = true;
            await Save();
        }
        /// <summary>
        /// Discards TrySave's result; a failed save has already shown its error dialog.
        /// </summary>
        protected async Task Save()
        {
            await TrySave();
        }

        /// <summary>
        /// Returns false after showing the server's error text when the PUT or POST fails, and true
        /// otherwise. After a PUT the activity is re-read so the form shows the server's stored
        /// values. After a POST the returned activity supplies the new ID, and it is then fetched
        /// again by that ID.
        /// </summary>
        private async Task<bool> TrySave()
        {
            if (ISsaveNew)
            { IsLoadingSave = true; }
            if (ActivityId != "new")
            {
                var response = await Http.PutAsJsonAsync("/api/activities/" + $"{activity.ID}", activity);
                if (!response.IsSuccessStatusCode)
                {
                    IsLoadingSave = false;
                    var ex = await response.Content.ReadAsStringAsync();
                    await dialogService.ShowDialog<string>("alert-dialog", ex + ";" + "Error on save");
                    return false;
                }
                activity = await Http.GetFromJsonAsync<Activity>("/api/activities/{" + ActivityId + "}");
                StateHasChanged();
            }
            else
            {
                string ss = "api/activities";
                var httpResponse = await Http.PostAsJsonAsync(ss, activity);
                if (httpResponse.IsSuccessStatusCode)
                {
                    activity = await httpResponse.Content.ReadFromJsonAsync<Activity>();
                    // Switching ActivityId off "new" makes later saves use PUT and gives the party
                    // editor a parseable GUID.
                    ActivityId = activity.ID.ToString();
                    activity = await Http.GetFromJsonAsync<Activity>("/api/activities/{" + ActivityId + "}");
                    StateHasChanged();
                }
                else
                {
                    IsLoadingSave = false;
                    var ex = await httpResponse.Content.ReadAsStringAsync();
                    await dialogService.ShowDialog<string>("alert-dialog", ex + ";" + "Error on save");
                    return false;
                }
            }
            // A successful save consumes any pending contract activity so it is not reapplied.
            appData.newContractActivity = null;
            IsLoadingSave = false;
            return true;
        }
        /// <summary>
        /// With spinner true, IsLoadingSaveParty is set and IsLoadingSavePartyAgain cleared; with
        /// false, the reverse. Both are cleared once the save and editor opening finish.
        /// </summary>
        protected async Task SaveAndAddParty(bool spinner = false)
        {
            if (spinner)
            { IsLoadingSaveParty = true; }
            else
            {
                IsLoadingSaveParty = false; 
            }
            if (IsLoadingSaveParty == true)
            {
                IsLoadingSavePartyAgain = false;
            }
            else
            {
                IsLoadingSavePartyAgain = true;
            }
            // Clearing ISsaveNew keeps TrySave from raising the general IsLoadingSave flag here.
            ISsaveNew = false;
            // Saving first gives a new activity its ID. A refused save leaves ActivityId "new",
            // so the party editor is not opened.
            if (await TrySave())
                await partyPopEdit.ShowEditor("new", new Guid(ActivityId), activity.Type);
            IsLoadingSaveParty = false;
            IsLoadingSavePartyAgain = false;
            
        }
        /// <summary>
        /// Zero or negative type values give ""; others are looked up by ID in partyTypeData.
        /// </summary>
        string GetPartyTypeName(int pType)
        {
            if (pType > 0)
            {
                return appData.partyTypeData.FirstOrDefault(s => s.Id == pType).TypeName;
            }
            return "";
        }

        /// <summary>
        /// Clicking a document row downloads that document by its ID.
        /// </summary>
        protected async Task DocumentRecordClickHandler(RecordClickEventArgs<Document> args)
        {
            Guid ndid = args.RowData.ID;
            await downloadDoc.GetDocument(ndid.ToString());
        }
        /// <summary>
        /// Ignored for an unsaved activity. The delete runs only when the confirm dialog returns
        /// "ok"; its response is not checked before navigating back.
        /// </summary>
        protected async Task deleteActivity()
        {
            if (ActivityId != "new")
            {
                string result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodeletetheactivity"] + " '" + activity.Subject + "'?" + ";" + Loc["Confirm"]);
                if (result != "ok")
                {
                    return;
                }
                await Http.DeleteAsync("/api/activities/" + ActivityId);
                navigationManager.NavigateTo(appData.GetGoBackPage());
            }
        }
        /// <summary>
        /// Leaving without saving also drops any pending contract activity.
        /// </summary>
        void cancel()
        {
            navigationManager.NavigateTo(appData.GetGoBackPage());
            appData.newContractActivity = null;
        }
        /// <summary>
        /// Each positive unit is applied in turn through LocalStart, so Finish moves with Start and
        /// Duration is kept; zero or negative units are skipped. Example: week 2 adds 14 days.
        /// AddMonths keeps the day where possible and otherwise uses the month's last day, e.g. Jan
        /// 31 plus one month gives the end of February.
        /// </summary>
        void PostPone(int hour, int day, int week, int month)
        {
            if (hour > 0)
            {
                LocalStart = LocalStart.Value.AddHours(hour);
            }
            if (day > 0)
            {
                LocalStart = LocalStart.Value.AddDays(day);
            }
            if (week > 0)
            {
                LocalStart = LocalStart.Value.AddDays(week * 7);
            }
            if (month > 0)
            {
                LocalStart = LocalStart.Value.AddMonths(month);
            }
        }
        /// <summary>
        /// Dispatches on the menu item's Id; unknown IDs do nothing.
        /// </summary>
        private async Task MenuSelected(Syncfusion.Blazor.Navigations.MenuEventArgs<MenuItem> args)
        {
            string usame = args.Item.Id;
            switch (usame)
            {
                case "back":
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                    break;
                case "save":
                    // Save is not awaited here, so the menu handler returns before the save
                    // completes.
                    Save();
                    break;
                case "addparty":
                    await SaveAndAddParty();
                    break;
                // Each navigate case saves first and stays on the page when the save fails; the
                // .Value call needs that link to be set.
                case "navigatecompany":
                    if (!await TrySave()) break;
                    navigationManager.NavigateTo("company/view/" + activity.Company.Value.ToString().ToUpper());
                    break;
                case "navigatecontact":
                    if (!await TrySave()) break;
                    navigationManager.NavigateTo("contact/view/" + activity.Contact.Value.ToString().ToUpper());
                    break;
                case "navigateproject":
                    if (!await TrySave()) break;
                    navigationManager.NavigateTo("project/view/" + activity.Project.Value.ToString().ToUpper());
                    break;
                case "navigateopportunity":
                    if (!await TrySave()) break;
                    navigationManager.NavigateTo("opportunity/view/" + activity.Opportunity.Value.ToString().ToUpper());
                    break;
                // Going through LocalStart keeps the current duration, moving Finish along with
                // Start.
                case "pp-now":
                    LocalStart = System.DateTime.Now;
                    break;
                case "pp-nexthour":
                    LocalStart = Utils.GetNextFullHourSlotStart(System.DateTime.Now);
                    break;
                case "pp-1hour":
                    PostPone(1, 0, 0, 0);
                    break;
                case "pp-2hour":
                    PostPone(2, 0, 0, 0);
                    break;
                case "pp-4hour":
                    PostPone(4, 0, 0, 0);
                    break;
                case "pp-1day":
                    PostPone(0, 1, 0, 0);
                    break;
                case "pp-2day":
                    PostPone(0, 2, 0, 0);
                    break;
                case "pp-3day":
                    PostPone(0, 3, 0, 0);
                    break;
                case "pp-5day":
                    PostPone(0, 5, 0, 0);
                    break;
                case "pp-1week":
                    PostPone(0, 0, 1, 0);
                    break;
                case "pp-2week":
                    PostPone(0, 0, 2, 0);
                    break;
                case "pp-3week":
                    PostPone(0, 0, 3, 0);
                    break;
                case "pp-4week":
                    PostPone(0, 0, 4, 0);
                    break;
                case "pp-2month":
                    PostPone(0, 0, 0, 2);
                    break;
                case "pp-3month":
                    PostPone(0, 0, 0, 3);
                    break;
                case "pp-6month":
                    PostPone(0, 0, 0, 6);
                    break;
                // Saves, then opens document creation with template "omail", the owner and the
                // activity ID; the save result is not checked.
                case "merge":
                    await Save();
                    await createDocumentDlg.ShowDlg("omail", activity.Owner, activity.ID, null, null, null, null, null, null, null, "");
                    break;
                // A new activity is saved first so the upload gets a real activity ID. This path
                // also passes the linked company, contact, project, opportunity and contract.
                case "upload":
                    if (ActivityId == "new")
                    {
                        if (!await TrySave()) break;
                    }
                    await UploadDlg.ShowDlg(activity.ID, activity.Company, activity.Contact, activity.Project, activity.Opportunity, null, activity.Contract);
                    break;
                // Saving re-reads the activity from the server, which refreshes the form.
                case "refresh":
                    await Save();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Public counterparts of the menu navigation cases: save, then go to the linked record,
        /// which must be set.
        /// </summary>
        public async Task NavigateToCompany()
        {
            if (!await TrySave()) return;
            navigationManager.NavigateTo("company/view/" + activity.Company.Value.ToString().ToUpper());
        }
        public async Task NavigateToContact()
        {
            if (!await TrySave()) return;
            navigationManager.NavigateTo("contact/view/" + activity.Contact.Value.ToString().ToUpper());
        }
        public async Task NavigateToProject()
        {
            if (!await TrySave()) return;
            navigationManager.NavigateTo("project/view/" + activity.Project.Value.ToString().ToUpper());
        }
        public async Task NavigateToOpportunity()
        {
            if (!await TrySave()) return;
            navigationManager.NavigateTo("opportunity/view/" + activity.Opportunity.Value.ToString().ToUpper());
        }
        /// <summary>
        /// Unlike the menu "merge" case, this also passes the linked company, contact, project and
        /// opportunity to the dialog.
        /// </summary>
        public async Task MergeClicked()
        {
            await Save();
            await createDocumentDlg.ShowDlg("omail", activity.Owner, activity.ID, activity.Company, activity.Contact, null, null, activity.Project, activity.Opportunity, null, "");
        }
        /// <summary>
        /// Saves only an unsaved activity, then passes just the activity ID to the upload dialog.
        /// </summary>
        public async Task UploadClicked()
        {
            if (ActivityId == "new")
            {
                if (!await TrySave()) return;
            }
            await UploadDlg.ShowDlg(activity.ID, null, null, null, null, null, null);

        }

        /// <summary>
        /// Opens the party editor for the clicked party without awaiting it; ActivityId must parse
        /// as a GUID here.
        /// </summary>
        public void PartyRecordClickHandler(RecordClickEventArgs<ActivityParty> args)
        {
            Guid npid = args.RowData.ID;
            partyPopEdit.ShowEditor(npid.ToString(), new Guid(ActivityId), activity.Type);
        }


    }
}
