/*
 * Shows one company's record as a routed Blazor page whose markup is built by hand in
 * BuildRenderTree. OnInitializedAsync loads the company, the custom tabs and fields placed under
 * "Firma", the company's user-defined values (creating an empty record when that read throws) and
 * the lead source names. OnParametersSet then publishes the company into the shared AppData,
 * records history and reads which ERP modules are enabled. OnParametersSetAsync reruns both when
 * the route id changes, and loadedCompanyId records which id the loaded state belongs to. Edit
 * pop-ups captured by reference call RefreshDetails through DataChanged so the cards reload after
 * a save.
 */
#nullable disable
using SELVANO.Client.Helpers;
using SELVANO.Client.Pages.Documents;
using SELVANO.Client.Pages.Frames;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Enum;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.CompanyViews
{
    /// <summary>
    /// Only users in the "User" role reach this page. The route's {CompanyId} segment is bound as a
    /// string to the CompanyId parameter.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/company/view/{CompanyId}")]

    public class CompanyView : ComponentBase
    {
        /// <summary>
        /// Looks up display text by key for every label, tab and button rendered below.
        /// </summary>
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject] private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Shared client state read and written here: crmContext for pages opened from this view,
        /// the history lists, the lead source cache, the module list and the current employee.
        /// </summary>
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// Set from the route, and also written back by child frames through ParentIdChanged in
        /// AddParentIdBinding. It can therefore differ from loadedCompanyId, and both lifecycle
        /// methods compare the two.
        /// </summary>
        [Parameter]
        public string CompanyId { get; set; }

        /// <summary>
        /// Each flag is true only while the matching ShowEditor call is pending. While it is true,
        /// AddCardHeader draws a spinner in place of that card's pencil button.
        /// </summary>
        private bool IsLoadingBasic = false;
        private bool IsLoadingEditAdditionalSegment = false;
        private bool IsLoadingEditContact = false;
        private bool IsLoadingEditAdditional = false;
        /// <summary>
        /// Starts as an empty object so code that reads it before the first fetch finishes does not
        /// meet null.
        /// </summary>
        private CompanyUdef companyUdefValues { get; set; } = new CompanyUdef();
        /// <summary>
        /// Used only as the receiver of GetUdefValues, which combines the stored udef values with
        /// the custom field definitions into the Field list below.
        /// </summary>
        private Field fields { get; set; } = new Field();
        /// <summary>
        /// Stays null until the tabs request returns a non-null array. Both tab loops in
        /// BuildDetailTabs check for null.
        /// </summary>
        private List<CustomTabs> CompanyCustomTabs { get; set; }
        private List<CustomFields> CompanyCustomFields { get; set; }
        /// <summary>
        /// BuildAdditionalCard searches this list by UdefName for each custom field. It is reset to
        /// an empty list on every load, so a missing udef record renders blank values.
        /// </summary>
        private List<Field> companyCustomFieldsWithValues { get; set; }
        private Syncfusion.Blazor.Navigations.SfMenu<MenuItem> MenuObj { get; set; }
        /// <summary>
        /// Starts empty because the first render happens while the company request is still
        /// pending. At that point fields such as Name are null and render as nothing.
        /// </summary>
        private Company company { get; set; } = new Company();
        /// <summary>
        /// Replaced by the company name in OnParametersSet once data is loaded.
        /// </summary>
        private string pageTitle { get; set; } = "ChannelCRM";
        /// <summary>
        /// These references are filled by AddComponentReferenceCapture in BuildDetailTabs during
        /// rendering. They stay null until the first render has completed.
        /// </summary>
        private CompanyBasicPopEdit companyBasicPopEdit { get; set; }
        private CompanyAdditionalPopEdit companyAdditionalPopEdit { get; set; }
        private CompanySegmentPopEdit companySegmentPopEdit { get; set; }
        private CompanyContactPopEdit companyContactPopEdit { get; set; }
        private CompanyDescriptionPopEdit companyDescriptionPopEdit { get; set; }
        private CreateDocumentDlg createDocumentDlg { get; set; }
        private string leadsourcename = "";
        /// <summary>
        /// The id whose company, udef values and flags are currently loaded. OnInitializedAsync
        /// sets it before its first await.
        /// </summary>
        private string loadedCompanyId;
        /// <summary>
        /// Scratch slot reused by the three module lookups in OnParametersSet.
        /// </summary>
        private CrmModule module { get; set; }
        /// <summary>
        /// OnParametersSet sets each of these to true when its module is enabled. Each true flag
        /// adds a matching pane under the "erpinfo" tab in BuildDetailTabs.
        /// </summary>
        private bool econ { get; set; } = false;
        private bool ucon { get; set; } = false;
        private bool bc { get; set; } = false;

        /// <summary>
        /// Static Bootstrap toggle button. Opening and closing its menu is done by data-bs-toggle
        /// in the browser, not by a Blazor handler.
        /// </summary>
        private const string DropdownToggleMarkup = "<button class=\"btn btn-outline-secondary dropdown-toggle btn-dropdown\" type=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"></button>";
        private const string SpinnerMarkup = "<div class=\"spinner-border text-primary\" role=\"status\" style=\"color:grey !important ; height: 20px; width: 20px; font-size: 14px;\"></div>";

        /// <summary>
        /// Loads everything the page shows, in this order: the company, the tab and field
        /// definitions, the udef values, and the lead source name. OnParametersSetAsync also calls
        /// it directly when the id changes. GetFromJsonAsync throws on a non-success status, so a
        /// failed company or definition request ends this method.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Recorded before any await so that the comparisons in OnParametersSet and
            // OnParametersSetAsync match this load and do not start a second one.
            loadedCompanyId = CompanyId;
            company = await Http.GetFromJsonAsync<Company>("/api/Companies/" + CompanyId);

            // Reset here so a previous company's values never remain after the id changes.
            companyCustomFieldsWithValues = new List<Field>();

            // All tabs and fields are fetched in full and filtered on the client by placement.
            var response = await Http.GetFromJsonAsync<CustomTabs[]>("api/CustomTabs");
            var responsef = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            if (response != null)
            {
                // Keeps only the entries whose placement is "Firma", which are the ones this page
                // displays.
                CompanyCustomTabs = response.Where(tab => tab.TabPlacement == "Firma").ToList();

                foreach (var customTab in CompanyCustomTabs)
                {
                    // Each tab is passed with its Url and the loaded company to Utils.UrlParser
                    // before rendering. The iframe in BuildDetailTabs reads customTab.Url
                    // afterwards.
                    Utils.UrlParser(customTab, customTab.Url, company);
                }
            }
            // When this request yields null, CompanyCustomFields keeps its earlier value, which is
            // null on first load. BuildAdditionalCard then renders no custom fields.
            if (responsef != null)
                CompanyCustomFields = responsef.Where(field => field.FieldPlacement == "Firma").ToList();

            // Any exception from the udef read, such as a non-success status when the company has
            // no record yet, goes to the catch. That branch creates the record and reads it again.
            // The second read is not guarded, so a failure there propagates out of this method.
            try
            {
                var result = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + CompanyId);
                if (result != null)
                {
                    companyUdefValues = result;
                    companyCustomFieldsWithValues = fields.GetUdefValues(companyUdefValues, CompanyCustomFields);
                }

            }
            catch
            {
                // The new record carries only the company id. Guid.Parse throws FormatException if
                // CompanyId is not a Guid.
                var insert = new CompanyUdef()
                {
                    CompanyId = Guid.Parse(CompanyId)
                };
                // The POST response is not inspected. The read that follows decides whether values
                // get filled in.
                await Http.PostAsJsonAsync("api/companyudef", insert);
                var result = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + CompanyId);
                if (result != null)
                {
                    companyUdefValues = result;
                    companyCustomFieldsWithValues = fields.GetUdefValues(companyUdefValues, CompanyCustomFields);
                }
            }
            // Lead sources are fetched once and kept in AppData, so later company views reuse the
            // cached array.
            if (appData.LeadSourceCache == null) appData.LeadSourceCache = await Http.GetFromJsonAsync<LeadSource[]>("api/leadsource");

            // FirstOrDefault returns null when the company's lead source id is not in the cache,
            // and the name is then left null.
            if (company.Leadsource != null)
                leadsourcename = appData.LeadSourceCache.FirstOrDefault(a => a.id.Equals(company.Leadsource))?.name;

        }

        /// <summary>
        /// Runs after OnInitializedAsync has finished on first load, so company is the fetched
        /// record here. On a later parameter change, such as navigating to another company through
        /// the same route, OnInitializedAsync does not run again by itself, so OnParametersSetAsync
        /// runs it for the new id first.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Returns while the loaded data belongs to a different id. In that case
            // OnParametersSetAsync reloads and then calls this method itself once the ids match.
            if (CompanyId != loadedCompanyId)
                return;
            // Makes this company the context for other pages that read crmContext.
            appData.crmContext.company = company;
            // The history label is the name, a space, then the department. A null department gives
            // "Name " with a trailing space.
            appData.AddToHistory("company", company.ID, company.Name + " " + company.Department);
            pageTitle = company.Name;
            appData.AddPageToHistory(navigationManager.Uri);
            // Takes the first module whose name matches exactly, using case-sensitive string
            // Equals. A missing module leaves its flag untouched.
            module = appData.crmmodules.Where(m => m.ModuleName.Equals("EconomicData")).FirstOrDefault();
            if (module != null)
            {
                if (module.Enabled == true)
                {
                    this.econ = true;
                }
            }
            module = appData.crmmodules.Where(m => m.ModuleName.Equals("UnicontaData")).FirstOrDefault();
            if (module != null)
            {
                if (module.Enabled == true)
                {
                    this.ucon = true;
                }
            }
            module = appData.crmmodules.Where(m => m.ModuleName.Equals("BusinessCentralData")).FirstOrDefault();
            if (module != null)
            {
                if (module.Enabled == true)
                {
                    this.bc = true;
                }
            }
        }

        /// <summary>
        /// Handles a change of route id while the component instance is reused. It reloads all data
        /// for the new id and then reruns the parameter work. When the ids already match, it does
        /// nothing.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (CompanyId != loadedCompanyId)
            {
                // Cleared first because OnInitializedAsync assigns the name only when the company
                // has a lead source. Without this, the old company's name would remain.
                leadsourcename = "";
                // OnInitializedAsync updates loadedCompanyId before awaiting, so the
                // OnParametersSet call after it passes its id check.
                await OnInitializedAsync();
                OnParametersSet();
            }
        }

        private string saveoktext { get; set; } = string.Empty;
        /// <summary>
        /// Sets the confirmation text and re-renders before the PUT so the message appears at once.
        /// It then sends the whole company, including the Description edited in the description
        /// tab, and reloads through RefreshDetails.
        /// </summary>
        private async Task BodyTextSave()
        {
            saveoktext = "Text is saved !";
            StateHasChanged();
            await Http.PutAsJsonAsync($"/api/companies/{company.ID}", company);
            await RefreshDetails();
        }

        /// <summary>
        /// Passed to the description SfTextBox as extra HTML attributes, giving the multiline box
        /// nine visible rows.
        /// </summary>
        private Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
    {
            { "rows", "9" },
    };

        /// <summary>
        /// Returns the first non-null value in this order: string, int, float, date. For example,
        /// an int 12345 gives "12,345" under an English culture and a float 3.14159 gives "3.14".
        /// Formatting follows the current culture. A null field, or a field with all values null,
        /// gives an empty string.
        /// </summary>
        string GetValue(Field field)
        {
            if (field == null)
                return string.Empty;
            if (field.UdefValueString != null)
                return field.UdefValueString;
            if (field.UdefValueInt != null)
                return $"{field.UdefValueInt:N0}";
            if (field.UdefValueFloat != null)
                return $"{field.UdefValueFloat:N2}";
            if (field.UdefValueDateTime != null)
                return $"{field.UdefValueDateTime:d}";
            return string.Empty;
        }

        /// <summary>
        /// Reloads the company and its udef values, then recomputes the lead source name. The
        /// DataChanged callbacks, the Refresh button, BodyTextSave and JumpParentCompany all call
        /// it. Tab and field definitions and module flags are not reloaded here.
        /// </summary>
        protected async Task RefreshDetails()
        {
            company = await Http.GetFromJsonAsync<Company>("/api/Companies/{" + CompanyId + "}");
            companyUdefValues = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/{" + CompanyId + "}");
            // Reuses the field definitions from OnInitializedAsync. Only the values are fetched
            // again.
            companyCustomFieldsWithValues = fields.GetUdefValues(companyUdefValues, CompanyCustomFields);
            if (company.Leadsource != null)
                leadsourcename = appData.LeadSourceCache.FirstOrDefault(a => a.id.Equals(company.Leadsource))?.name;
            else leadsourcename = "";
        }

        /// <summary>
        /// Opens the mapping page for this company, passing the route id in the path.
        /// </summary>
        internal void MapToCVR()
        {
            navigationManager.NavigateTo("/cvrvirksomhed/maptocvr/" + CompanyId);
        }

        /// <summary>
        /// The flag is raised around the awaited ShowEditor call. Blazor re-renders when an event
        /// handler yields and again when it completes, so the spinner shows for the whole call. The
        /// same pattern is used by EditAdditional, EditSegment and EditContact.
        /// </summary>
        protected async Task EditBasic()
        {
            IsLoadingBasic = true;
            await companyBasicPopEdit.ShowEditor(CompanyId);
            IsLoadingBasic = false;
        }

        protected async Task EditAdditional()
        {
            IsLoadingEditAdditional = true;
            await companyAdditionalPopEdit.ShowEditor(CompanyId);
            IsLoadingEditAdditional = false;
        }

        /// <summary>
        /// Navigates to the parent company's view. The resulting change of CompanyId is picked up
        /// by OnParametersSetAsync, which reloads everything for the new id.
        /// </summary>
        private async Task JumpParentCompany()
        {
            navigationManager.NavigateTo($"company/view/{company.ParentCompany}");
            await RefreshDetails();
        }

        protected async Task EditSegment()
        {
            IsLoadingEditAdditionalSegment = true;
            await companySegmentPopEdit.ShowEditor(CompanyId);
            IsLoadingEditAdditionalSegment = false;
        }

        protected async Task EditContact()
        {
            IsLoadingEditContact = true;
            await companyContactPopEdit.ShowEditor(CompanyId);
            IsLoadingEditContact = false;
        }

        /// <summary>
        /// Unlike the other editors, this one sets no loading flag.
        /// </summary>
        public async Task EditDescription()
        {
            await companyDescriptionPopEdit.ShowEditor(CompanyId);
        }

        /// <summary>
        /// Replaces crmContext with a fresh instance so no earlier selection carries into the new
        /// project, then sets only the company. AddOpportunity and AddContact follow the same
        /// steps.
        /// </summary>
        internal void AddProject()
        {
            appData.crmContext = new();
            appData.crmContext.company = company;
            navigationManager.NavigateTo("project/edit/new");
        }

        /// <summary>
        /// Prefills a new meeting for the current employee and this company. The start comes from
        /// Utils.GetNextHalfHourSlotStart applied to the local time now, and the duration is 0.
        /// </summary>
        public void AddActivity()
        {
            appData.crmContext = new();
            appData.crmContext.activityType = enumActivityType.Meeting;
            appData.crmContext.activityLocalStart = Utils.GetNextHalfHourSlotStart(DateTime.Now);
            appData.crmContext.activityDuration = 0;
            appData.crmContext.employee = appData.CurrentEmployee;
            appData.crmContext.company = company;
            navigationManager.NavigateTo("activity/edit/new");
        }

        internal void AddOpportunity()
        {
            appData.crmContext = new();
            appData.crmContext.company = company;
            navigationManager.NavigateTo("opportunity/edit/new");
        }

        internal void AddContact()
        {
            appData.crmContext = new();
            appData.crmContext.company = company;
            navigationManager.NavigateTo("contact/edit/new");
        }

        /// <summary>
        /// Dispatches on the menu item's Id. An Id not listed below does nothing.
        /// </summary>
        private async Task MenuSelected(MenuEventArgs<MenuItem> args)
        {
            switch (args.Item.Id)
            {
                case "back":
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                    break;
                case "editall":
                    navigationManager.NavigateTo("company/edit/" + company.ID.ToString());
                    break;
                case "editbasic":
                    await EditBasic();
                    break;
                case "editsegment":
                    await EditSegment();
                    break;
                case "editcontact":
                    await EditContact();
                    break;
                case "editadditional":
                    await EditAdditional();
                    break;
                case "merge":
                    // Opens the same document dialog as MergeClicked, with identical arguments.
                    await createDocumentDlg.ShowDlg("omail", company.KAM, null, company.ID, null, null, null, null, null, null, "");
                    break;
            }
        }

        /// <summary>
        /// Opens the document dialog with "omail", the company's KAM and the company id. All other
        /// positions are null, and the last argument is an empty string.
        /// </summary>
        public async Task MergeClicked()
        {
            await createDocumentDlg.ShowDlg("omail", company.KAM, null, company.ID, null, null, null, null, null, null, "");
        }

        /// <summary>
        /// Builds the page by hand. Each call site uses fixed sequence numbers so Blazor's diff can
        /// match frames between renders. Each helper is wrapped in a region, which starts its own
        /// sequence numbering, so helpers can count from zero without colliding with this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .nav-tabs .nav-link {\n        font-size: 12px;\n        padding: 0.5rem 0.5rem;\n    }\n</style>\n\n");
            // JsInitializer is added with no parameters, before any page content.
            builder.OpenComponent<JsInitializer>(1);
            builder.CloseComponent();
            builder.OpenComponent<PageTitle>(2);
            // Sets the browser tab title from pageTitle, which reads "ChannelCRM" until
            // OnParametersSet replaces it.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(title => title.AddContent(0, pageTitle)));
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "main-padded");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "container-xxl flex-grow-1 container-p-y");

            builder.OpenRegion(8);
            BuildToolbar(builder);
            builder.CloseRegion();

            builder.OpenElement(9, "h4");
            builder.AddAttribute(10, "class", "py-0 mb-3");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "back-icon");
            builder.OpenElement(13, "i");
            builder.AddAttribute(14, "class", "mdi mdi-arrow-left");
            // The back arrow goes to whatever page AppData.GetGoBackPage returns, the same target
            // as the menu's "back" item.
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo(appData.GetGoBackPage())));
            builder.CloseElement();
            builder.CloseElement();
            // During the render that happens before the company has loaded, Name is null and the
            // heading shows only the arrow.
            builder.AddContent(16, company.Name);
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row row-gap-3");
            builder.OpenRegion(19);
            BuildBasicCard(builder);
            builder.CloseRegion();
            builder.OpenRegion(20);
            BuildSegmentCard(builder);
            builder.CloseRegion();
            builder.OpenRegion(21);
            BuildContactCard(builder);
            builder.CloseRegion();
            builder.OpenRegion(22);
            BuildAdditionalCard(builder);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenRegion(23);
            BuildDetailTabs(builder);
            builder.CloseRegion();

            builder.CloseElement();
            builder.AddMarkupContent(24, "<style>\n    .link-textbox {\n        border: none;\n        background: none;\n        text-decoration: underline;\n        color: blue;\n        cursor: pointer;\n        width: auto;\n        padding: 0;\n    }\n</style>");
        }

        /// <summary>
        /// Lays out the right-aligned toolbar. It has an Edit split button with the four section
        /// editors in its dropdown, separate Merge and Refresh buttons, and a More dropdown holding
        /// MapToCVR.
        /// </summary>
        private void BuildToolbar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "dt-action-buttons text-end pt-3 pt-md-0 mb-2");
            builder.AddAttribute(6, "style", "display:flex;justify-content:end;");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "btn-group me-2 bg-white");
            builder.AddAttribute(9, "role", "group");
            builder.AddAttribute(10, "aria-label", "Basic example");
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "class", "btn btn-outline-secondary");
            // The main Edit button opens the full editor route. The per-section pop-ups are
            // reached through the dropdown instead.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo("company/edit/" + company.ID.ToString())));
            builder.AddContent(15, Loc["Edit"]);
            builder.CloseElement();
            builder.AddMarkupContent(16, DropdownToggleMarkup);
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "dropdown");
            builder.OpenElement(19, "ul");
            builder.AddAttribute(20, "class", "dropdown-menu");
            AddDropdownItem(builder, 21, Loc["Basic Information"], EventCallback.Factory.Create<MouseEventArgs>(this, EditBasic));
            AddDropdownItem(builder, 22, Loc["Segment Information"], EventCallback.Factory.Create<MouseEventArgs>(this, EditSegment));
            AddDropdownItem(builder, 23, Loc["Contact Information"], EventCallback.Factory.Create<MouseEventArgs>(this, EditContact));
            AddDropdownItem(builder, 24, Loc["Additional Information"], EventCallback.Factory.Create<MouseEventArgs>(this, EditAdditional));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            AddToolbarButton(builder, 25, Loc["Merge"], EventCallback.Factory.Create<MouseEventArgs>(this, MergeClicked));
            // Refresh calls RefreshDetails directly, so it reloads the company and values without
            // navigating.
            AddToolbarButton(builder, 26, Loc["Refresh"], EventCallback.Factory.Create<MouseEventArgs>(this, RefreshDetails));

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "btn-group me-2 bg-white");
            builder.AddAttribute(29, "role", "group");
            builder.AddAttribute(30, "aria-label", "Basic example");
            builder.OpenElement(31, "button");
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "class", "btn btn-outline-secondary");
            // This button has no click handler. Only the toggle markup next to it opens the More
            // menu.
            builder.AddContent(34, Loc["More"]);
            builder.CloseElement();
            builder.AddMarkupContent(35, DropdownToggleMarkup);
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "dropdown");
            builder.OpenElement(38, "ul");
            builder.AddAttribute(39, "class", "dropdown-menu");
            AddDropdownItem(builder, 40, Loc["MapToCVR"], EventCallback.Factory.Create<MouseEventArgs>(this, MapToCVR));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// OpenCard uses sequences 0 to 5, so the header starts at 6. Both this card and the
        /// additional card make the title clickable as well as the pencil.
        /// </summary>
        private void BuildBasicCard(RenderTreeBuilder builder)
        {
            OpenCard(builder, 0);
            AddCardHeader(builder, 6, Loc["Basic Information"], IsLoadingBasic, EditBasic, true);

            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "card-text");
            AddFieldLabel(builder, 9, Loc["Company"]);
            AddTextLine(builder, 10, company.Name);
            // The department line is skipped when empty. The street and city lines always render,
            // even when empty.
            if (!string.IsNullOrEmpty(company.Department))
                AddTextLine(builder, 11, company.Department);
            AddTextLine(builder, 12, company.Street);
            // For Zip "1000", City "Town" and country "Country", the line reads "1000  Town -
            // Country". A missing country navigation leaves "1000  Town - ".
            AddTextLine(builder, 13, company.Zip + "  " + company.City + " - " + company.CountryNavigation?.CountryName);
            builder.CloseElement();

            builder.OpenElement(14, "p");
            builder.AddAttribute(15, "class", "card-text");
            AddFieldLabel(builder, 16, Loc["Parent Company"]);
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "card-text d-block");
            builder.OpenElement(19, "a");
            // The link text comes from the parent navigation's Name, and the href is built from
            // the ParentCompany value.
            builder.AddAttribute(20, "href", "company/view/" + company.ParentCompany.ToString());
            builder.AddContent(21, company.ParentCompanyNavigation?.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(22, "<hr>");

            builder.OpenElement(23, "p");
            builder.AddAttribute(24, "class", "card-text");
            AddFieldLabel(builder, 25, Loc["Finance Department"]);
            // The first line of the finance block is fixed markup, not company data.
            builder.AddMarkupContent(26, "<span class=\"card-text d-block\">Danmark</span>");
            if (!string.IsNullOrEmpty(company.FinanceDepartment))
                AddTextLine(builder, 27, company.FinanceDepartment);
            AddTextLine(builder, 28, company.FinanceStreet);
            AddTextLine(builder, 29, company.FinanceZip + "  " + company.FinanceCity + " - " + company.FinanceCountryNavigation?.CountryName);
            builder.CloseElement();

            CloseCard(builder);
        }

        /// <summary>
        /// Only the pencil opens the segment editor here. AddFieldColumns places pairs side by
        /// side, while KAM, VAT and Leadsource take full rows.
        /// </summary>
        private void BuildSegmentCard(RenderTreeBuilder builder)
        {
            OpenCard(builder, 0);
            AddCardHeader(builder, 6, Loc["Segment Information"], IsLoadingEditAdditionalSegment, EditSegment, false);
            // Both column lambdas use sequence 0, because each AddFieldText call opens its own
            // region inside AddFieldColumns.
            AddFieldColumns(builder, 7,
                column => AddFieldText(column, 0, Loc["PrimRelation"], company.RelationPrimNavigation?.Name),
                column => AddFieldText(column, 0, Loc["SecRelation"], company.RelationSecNavigation?.Name));
            AddFieldText(builder, 8, Loc["KAM"], company.KAMNavigation?.FullName);
            AddFieldText(builder, 9, Loc["VAT"], company.VAT);
            AddFieldColumns(builder, 10,
                column => AddFieldText(column, 0, Loc["Finance#"], company.FinanceKey),
                column => AddFieldText(column, 0, Loc["Other#"], company.OtherKey));
            AddFieldText(builder, 11, Loc["Leadsource"], leadsourcename);
            CloseCard(builder);
        }

        /// <summary>
        /// Renders the web address as a new-tab link, the phones as tel: links and the mails as
        /// mailto: links. An empty phone still produces the href "tel:".
        /// </summary>
        private void BuildContactCard(RenderTreeBuilder builder)
        {
            OpenCard(builder, 0);
            AddCardHeader(builder, 6, Loc["Contact Information"], IsLoadingEditContact, EditContact, false);

            builder.OpenElement(7, "p");
            builder.AddAttribute(8, "class", "card-text");
            AddFieldLabel(builder, 9, Loc["Web"]);
            builder.AddMarkupContent(10, "<br>");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "card-text");
            builder.OpenElement(13, "a");
            builder.AddAttribute(14, "target", "_blank");
            builder.AddAttribute(15, "href", company.Web);
            builder.AddContent(16, company.Web);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            AddFieldColumns(builder, 17,
                column => AddFieldLink(column, 0, Loc["Phone"], "tel:" + company.Phone, company.Phone),
                column => AddFieldLink(column, 0, Loc["Finance Phone"], "tel:" + company.FinancePhone, company.FinancePhone));
            builder.AddMarkupContent(18, "<hr>");
            AddFieldLink(builder, 19, Loc["Mail"], "mailto:" + company.Mail, company.Mail);
            AddFieldLink(builder, 20, Loc["Finance Mail"], "mailto:" + company.FinanceMail, company.FinanceMail);
            CloseCard(builder);
        }

        /// <summary>
        /// Walks the custom field definitions two at a time. With five definitions, i takes 0, 2
        /// and 4, and the last pass has no second field. The first field of each pair gets a full
        /// row, and the second, when a value entry is found, goes in a half-width column below it.
        /// Matching is by FieldName against UdefName. A definition with no match renders an empty
        /// value.
        /// </summary>
        private void BuildAdditionalCard(RenderTreeBuilder builder)
        {
            OpenCard(builder, 0);
            AddCardHeader(builder, 6, Loc["Additional"], IsLoadingEditAdditional, EditAdditional, true);
            // CompanyCustomFields is null during the render that happens while the first request
            // is pending, so the loop is skipped then.
            if (CompanyCustomFields != null)
            {
                for (int i = 0; i < CompanyCustomFields.Count; i += 2)
                {
                    var firstName = CompanyCustomFields[i].FieldName;
                    var first = companyCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == firstName);
                    Field second = null;
                    string secondName = null;
                    if (i + 1 < CompanyCustomFields.Count)
                    {
                        secondName = CompanyCustomFields[i + 1].FieldName;
                        second = companyCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == secondName);
                    }

                    // The same sequence numbers repeat on every pass. Blazor allows this inside a
                    // loop and matches frames by order.
                    AddFieldText(builder, 7, firstName, GetValue(first));
                    builder.OpenElement(8, "p");
                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "row");
                    if (second != null)
                    {
                        builder.OpenElement(11, "div");
                        builder.AddAttribute(12, "class", "col-md-6");
                        AddFieldText(builder, 13, secondName, GetValue(second));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            CloseCard(builder);
        }

        /// <summary>
        /// Hosts the pop-up editors and the document dialog, which capture their references here.
        /// It then renders the tab strip and all the panes at once. Switching tabs is done by
        /// Bootstrap in the browser, matched by id: a button with id name-tab targets the pane with
        /// id name-tab-pane.
        /// </summary>
        private void BuildDetailTabs(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-wrapper");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container-xxl flex-grow-1 container-p-y pt-0");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-md-12");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card mb-3 h-100");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body pt-0");

            builder.OpenComponent<CompanyBasicPopEdit>(12);
            // After a pop-up saves, DataChanged reloads this view's data through RefreshDetails.
            builder.AddAttribute(13, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(14, value => companyBasicPopEdit = (CompanyBasicPopEdit)value);
            builder.CloseComponent();
            builder.OpenComponent<CompanySegmentPopEdit>(15);
            builder.AddAttribute(16, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(17, value => companySegmentPopEdit = (CompanySegmentPopEdit)value);
            builder.CloseComponent();
            builder.OpenComponent<CompanyAdditionalPopEdit>(18);
            builder.AddAttribute(19, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(20, value => companyAdditionalPopEdit = (CompanyAdditionalPopEdit)value);
            builder.CloseComponent();
            builder.OpenComponent<CompanyContactPopEdit>(21);
            builder.AddAttribute(22, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(23, value => companyContactPopEdit = (CompanyContactPopEdit)value);
            builder.CloseComponent();
            builder.OpenComponent<CompanyDescriptionPopEdit>(24);
            builder.AddAttribute(25, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(26, value => companyDescriptionPopEdit = (CompanyDescriptionPopEdit)value);
            builder.CloseComponent();
            // The document dialog gets no DataChanged callback, so closing it does not reload the
            // view.
            builder.OpenComponent<CreateDocumentDlg>(27);
            builder.AddComponentReferenceCapture(28, value => createDocumentDlg = (CreateDocumentDlg)value);
            builder.CloseComponent();
            builder.AddMarkupContent(29, "<br>");

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "row");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "col-md-12");

            builder.OpenElement(34, "ul");
            builder.AddAttribute(35, "class", "nav nav-tabs");
            builder.AddAttribute(36, "id", "modalTabs");
            builder.AddAttribute(37, "role", "tablist");
            // Activities is the only tab marked active, matching its pane's "show active" class
            // below.
            AddTabButton(builder, 38, "activities", Loc["Activities"], true);
            AddTabButton(builder, 39, "contacts", Loc["Contacts"], false);
            AddTabButton(builder, 40, "description", Loc["Description"], false);
            AddTabButton(builder, 41, "organization", Loc["Organization"], false);
            AddTabButton(builder, 42, "subsidiaries", Loc["Subsidiaries"], false);
            AddTabButton(builder, 43, "infotags", Loc["Infotags"], false);
            AddTabButton(builder, 44, "opportunities", Loc["Opportunities"], false);
            AddTabButton(builder, 45, "erpinfo", Loc["ERP Info"], false);
            AddTabButton(builder, 46, "campaigns", Loc["Campaigns"], false);
            AddTabButton(builder, 47, "tradecodes", Loc["Trade Codes"], false);
            AddTabButton(builder, 48, "projects", Loc["Projects"], false);
            AddTabButton(builder, 49, "contracts", Loc["Contracts"], false);
            AddTabButton(builder, 50, "more", Loc["More"], false);
            if (CompanyCustomTabs != null)
            {
                foreach (var customTab in CompanyCustomTabs)
                {
                    // Each custom tab name serves as both its id and its label. Sequence 51 is
                    // reused on every pass of the loop, and each button sits in its own region.
                    AddTabButton(builder, 51, customTab.TabName, customTab.TabName, false);
                }
            }
            builder.CloseElement();

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "m-0 tab-content p-0");
            builder.AddAttribute(54, "id", "modalTabContent");

            AddTabPane(builder, 55, "activities", "tab-pane show active", pane =>
            {
                pane.OpenComponent<ActivitiesFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "parentView", this);
                AddParentIdBinding(pane, 3);
                pane.CloseComponent();
            });
            AddTabPane(builder, 56, "contacts", "tab-pane fade", pane =>
            {
                pane.OpenComponent<ContactsFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "ParentView", this);
                AddParentIdBinding(pane, 3);
                AddParentDisplayNameBinding(pane, 5);
                pane.CloseComponent();
            });
            AddTabPane(builder, 57, "description", "tab-pane fade", pane =>
            {
                pane.OpenComponent<SfTextBox>(0);
                pane.AddAttribute(1, "Readonly", false);
                pane.AddAttribute(2, "Multiline", true);
                pane.AddAttribute(3, "HtmlAttributes", htmlAttribute);
                // Two-way binding written by hand: Value shows the description, ValueChanged
                // writes edits into the local company, and ValueExpression names the bound
                // property. Nothing is sent to the server until Save runs BodyTextSave.
                pane.AddAttribute(4, "Value", company.Description);
                pane.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => company.Description = value));
                pane.AddAttribute(6, "ValueExpression", (Expression<Func<string>>)(() => company.Description));
                pane.CloseComponent();
                pane.OpenElement(7, "button");
                pane.AddAttribute(8, "type", "button");
                pane.AddAttribute(9, "class", "btn btn-outline-secondary");
                pane.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BodyTextSave));
                pane.AddContent(11, Loc["Save"]);
                pane.CloseElement();
                // The confirmation text stays visible after the save, until the component is
                // recreated.
                pane.AddContent(12, saveoktext);
            });
            AddTabPane(builder, 58, "organization", "tab-pane fade", pane =>
            {
                // The organization and subsidiaries panes both render OrganizationFrame2 with the
                // same parameters.
                pane.OpenComponent<OrganizationFrame2>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "parentView", this);
                AddParentIdBinding(pane, 3);
                AddParentDisplayNameBinding(pane, 5);
                pane.CloseComponent();
            });
            AddTabPane(builder, 59, "subsidiaries", "tab-pane fade", pane =>
            {
                pane.OpenComponent<OrganizationFrame2>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "parentView", this);
                AddParentIdBinding(pane, 3);
                AddParentDisplayNameBinding(pane, 5);
                pane.CloseComponent();
            });
            AddTabPane(builder, 60, "infotags", "tab-pane fade", pane =>
            {
                pane.OpenComponent<InfoTagsFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                AddParentIdBinding(pane, 2);
                pane.CloseComponent();
            });
            AddTabPane(builder, 61, "opportunities", "tab-pane fade", pane =>
            {
                pane.OpenComponent<OpportunitiesFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "parentView", this);
                AddParentIdBinding(pane, 3);
                AddParentDisplayNameBinding(pane, 5);
                pane.CloseComponent();
            });
            // Each enabled module adds its own pane under the "erpinfo" name, which the single ERP
            // Info tab button targets. With no module enabled, that button has no pane to show.
            if (bc)
            {
                AddTabPane(builder, 62, "erpinfo", "tab-pane fade", pane =>
                {
                    pane.OpenComponent<BCInfoFrame>(0);
                    pane.AddAttribute(1, "ParentType", "company");
                    AddParentIdBinding(pane, 2);
                    pane.CloseComponent();
                });
            }
            if (econ)
            {
                AddTabPane(builder, 63, "erpinfo", "tab-pane fade", pane =>
                {
                    pane.OpenComponent<EconInfoFrame>(0);
                    pane.AddAttribute(1, "ParentType", "company");
                    AddParentIdBinding(pane, 2);
                    pane.CloseComponent();
                });
            }
            if (ucon)
            {
                AddTabPane(builder, 64, "erpinfo", "tab-pane fade", pane =>
                {
                    pane.OpenComponent<UconInfoFrame>(0);
                    pane.AddAttribute(1, "ParentType", "company");
                    AddParentIdBinding(pane, 2);
                    pane.CloseComponent();
                });
            }
            AddTabPane(builder, 65, "campaigns", "tab-pane fade", pane =>
            {
                pane.OpenComponent<CampaignsFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                AddParentIdBinding(pane, 2);
                pane.CloseComponent();
            });
            AddTabPane(builder, 66, "tradecodes", "tab-pane fade", pane =>
            {
                pane.OpenComponent<NacesFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "parentView", this);
                AddParentIdBinding(pane, 3);
                pane.CloseComponent();
            });
            AddTabPane(builder, 67, "projects", "tab-pane fade", pane =>
            {
                pane.OpenComponent<ProjectsFrame>(0);
                pane.AddAttribute(1, "ParentType", "company");
                pane.AddAttribute(2, "parentView", this);
                AddParentIdBinding(pane, 3);
                AddParentDisplayNameBinding(pane, 5);
                pane.CloseComponent();
            });
            // The contracts pane is rendered empty, because AddTabPane skips null content.
            AddTabPane(builder, 68, "contracts", "tab-pane fade", null);
            // The method group is converted to a RenderFragment and rendered inside the "more"
            // pane.
            AddTabPane(builder, 69, "more", "tab-pane fade", BuildHistoryPane);
            if (CompanyCustomTabs != null)
            {
                foreach (var customTab in CompanyCustomTabs)
                {
                    AddTabPane(builder, 70, customTab.TabName, "tab-pane fade", pane =>
                    {
                        pane.OpenElement(0, "iframe");
                        // The iframe loads the tab's Url as it stands after Utils.UrlParser ran in
                        // OnInitializedAsync. Each iframe has a fixed height of 500px.
                        pane.AddAttribute(1, "src", customTab.Url);
                        pane.AddAttribute(2, "style", "height:500px;width:100%;");
                        pane.AddAttribute(3, "frameborder", "0");
                        pane.CloseElement();
                    });
                }
            }
            // This closes the pane container. The eight closes below match the two row and column
            // divs and the six wrapper divs opened at the start of the method.
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the created and updated stamps. ToLocalTime treats an unspecified DateTime kind as
        /// UTC. A null stamp renders an empty line.
        /// </summary>
        private void BuildHistoryPane(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row pt-2");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-md-6 col-lg-3");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card mb-3 h-100");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-body");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-lg-12 col-md-12");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row justify-content-between");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "view-form-label");
            builder.AddContent(18, Loc["History"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(19, "p");
            builder.AddAttribute(20, "class", "card-text");
            AddFieldLabel(builder, 21, Loc["Created"]);
            AddTextLine(builder, 22, company.CreatedOn?.ToLocalTime());
            AddTextLine(builder, 23, company.CreatedBy);
            builder.CloseElement();

            builder.OpenElement(24, "p");
            builder.AddAttribute(25, "class", "card-text");
            AddFieldLabel(builder, 26, Loc["Updated"]);
            AddTextLine(builder, 27, company.UpdatedOn?.ToLocalTime());
            AddTextLine(builder, 28, company.UpdatedBy);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Opens the column, card and card-body divs using sequence to sequence+5, which is why
        /// every card header is given sequence 6. CloseCard closes these three divs.
        /// </summary>
        private void OpenCard(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "col-md-6 col-lg-3");
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "card mb-3 h-100");
            builder.OpenElement(sequence + 4, "div");
            builder.AddAttribute(sequence + 5, "class", "card-body");
        }

        private static void CloseCard(RenderTreeBuilder builder)
        {
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wrapped in a region so the fixed inner sequences 0 to 12 stay valid whichever branch is
        /// taken. The title span gets the same edit handler as the pencil only when
        /// titleOpensEditor is true.
        /// </summary>
        private void AddCardHeader(RenderTreeBuilder builder, int sequence, string title, bool isLoading, Func<Task> edit, bool titleOpensEditor)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "h6");
            builder.AddAttribute(1, "class", "card-title header-text");
            builder.OpenElement(2, "span");
            if (titleOpensEditor)
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, edit));
            builder.AddContent(4, title);
            builder.CloseElement();
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "style", "float:right");
            if (isLoading)
            {
                builder.AddMarkupContent(7, SpinnerMarkup);
            }
            else
            {
                builder.OpenElement(8, "button");
                builder.AddAttribute(9, "type", "button");
                builder.AddAttribute(10, "class", "btn p-0");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, edit));
                builder.AddMarkupContent(12, "<i class=\"mdi mdi-pencil-outline\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddFieldLabel(RenderTreeBuilder builder, int sequence, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "text-muted field-text");
            builder.AddContent(2, label);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// AddContent with an object renders its string form, so a null value leaves the span
        /// empty.
        /// </summary>
        private static void AddTextLine(RenderTreeBuilder builder, int sequence, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "card-text d-block");
            builder.AddContent(2, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Combines a label and a value line in one paragraph. Its own region lets AddFieldLabel
        /// and AddTextLine reuse low sequence numbers.
        /// </summary>
        private static void AddFieldText(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");
            AddFieldLabel(builder, 2, label);
            AddTextLine(builder, 3, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddFieldLink(RenderTreeBuilder builder, int sequence, string label, string href, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");
            AddFieldLabel(builder, 2, label);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "card-text d-block");
            builder.OpenElement(5, "a");
            builder.AddAttribute(6, "target", "_blank");
            builder.AddAttribute(7, "href", href);
            builder.AddContent(8, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Invokes the two fragments on the same builder, inside two half-width columns. Each
        /// fragment's frames therefore nest inside the column divs opened here.
        /// </summary>
        private static void AddFieldColumns(RenderTreeBuilder builder, int sequence, RenderFragment left, RenderFragment right)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-6");
            left(builder);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-6");
            right(builder);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddDropdownItem(RenderTreeBuilder builder, int sequence, string label, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.OpenElement(1, "a");
            builder.AddAttribute(2, "class", "dropdown-item");
            // The void href keeps the anchor from navigating, so only the Blazor onclick acts.
            builder.AddAttribute(3, "href", "javascript:void(0);");
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddToolbarButton(RenderTreeBuilder builder, int sequence, string label, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "me-2 bg-white");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-outline-secondary");
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddContent(6, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// For the name "contacts", this gives the button id "contacts-tab", targeting
        /// "#contacts-tab-pane", which is the id AddTabPane gives the matching pane.
        /// </summary>
        private static void AddTabButton(RenderTreeBuilder builder, int sequence, string name, string label, bool active)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item");
            builder.AddAttribute(2, "role", "presentation");
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", active ? "nav-link active w-100" : "nav-link w-100");
            builder.AddAttribute(5, "id", name + "-tab");
            builder.AddAttribute(6, "data-bs-toggle", "tab");
            builder.AddAttribute(7, "data-bs-target", "#" + name + "-tab-pane");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "role", "tab");
            builder.AddAttribute(10, "aria-controls", name + "-tab-pane");
            builder.AddAttribute(11, "aria-selected", active ? "true" : "false");
            builder.OpenElement(12, "span");
            builder.AddContent(13, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps any fragment in a pane whose id and aria-labelledby mirror the ids from
        /// AddTabButton. A null fragment yields an empty pane.
        /// </summary>
        private static void AddTabPane(RenderTreeBuilder builder, int sequence, string name, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "id", name + "-tab-pane");
            builder.AddAttribute(3, "role", "tabpanel");
            builder.AddAttribute(4, "aria-labelledby", name + "-tab");
            builder.AddAttribute(5, "tabindex", "0");
            content?.Invoke(builder);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses two consecutive sequences, so callers reserve sequence and sequence+1, for example
        /// 3 and 4, and start the display name binding at 5.
        /// </summary>
        private void AddParentIdBinding(RenderTreeBuilder builder, int sequence)
        {
            builder.AddAttribute(sequence, "ParentId", CompanyId);
            builder.AddAttribute(sequence + 1, "ParentIdChanged", EventCallback.Factory.Create<string>(this, value => CompanyId = value));
        }

        /// <summary>
        /// A change reported by a child frame writes into company.Name. The heading and the other
        /// frames then show the new name on the next render.
        /// </summary>
        private void AddParentDisplayNameBinding(RenderTreeBuilder builder, int sequence)
        {
            builder.AddAttribute(sequence, "ParentDisplayName", company.Name);
            builder.AddAttribute(sequence + 1, "ParentDisplayNameChanged", EventCallback.Factory.Create<string>(this, value => company.Name = value));
        }
    }
}
