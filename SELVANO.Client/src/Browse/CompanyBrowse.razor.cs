/*
 * Shows a Blazor page at /company/browse that lists companies in a Syncfusion grid fed from an
 * OData V4 endpoint, with search criteria, exports and bulk actions on the selected rows.
 * OnInitializedAsync restores the criteria from the shared AppData and local storage, loads
 * relations and custom field data, and then calls SetGridQuery. SetGridQuery turns the criteria
 * into grid query parameters, writes them back to AppData, sets ExportCheck and refreshes the
 * grid. BuildRenderTree builds the markup by hand and captures the grid and dialogs as component
 * references, which the handlers use. Selection events set the flags that enable the menu entries,
 * and each dialog's callback sends the HTTP calls, clears the selection and refreshes the grid.
 */
using SELVANO.Client.Helpers;
using SELVANO.Client.Pages.Editors;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Toasts;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;


namespace SELVANO.Client.Pages.Browse
{
    /// <summary>
    /// Only users in the User role can open the page. All of its state lives in this instance and
    /// in the injected AppData, which keeps the search criteria and the clicked row index so that
    /// returning to the page restores the same view.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/company/browse")]
    public class CompanyBrowse : ComponentBase
    {

        #region forms and componenets

        /// <summary>
        /// Shows the progress toasts of the three exports and the confirmation toasts after each
        /// bulk action.
        /// </summary>
        [Inject]
        private SfToastService toastService { get; set; }

        /// <summary>
        /// Holds the custom field definitions whose FieldPlacement equals "Firma", filtered in
        /// OnInitializedAsync. It stays null if the request returns null or throws. Each entry
        /// becomes a grid column, and ExcelQueryCellInfoHandler reads the list during export.
        /// </summary>
        private List<CustomFields> CompanyCustomFields { get; set; }
        /// <summary>
        /// FindUdef rebuilds this list for the company whose custom field cell is being rendered.
        /// Each template cell reads it straight after calling FindUdef, so at any moment it belongs
        /// to the last company rendered.
        /// </summary>
        private List<Field> CompanyCustomFieldsWithValues { get; set; }
        /// <summary>
        /// Set to true after the custom field requests, whether they succeeded or threw. The grid
        /// is not rendered before this, so the custom field columns are present when the grid first
        /// builds its columns.
        /// </summary>
        public bool ColumnsLoaded { get; set; }


        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree and null until the grid
        /// has rendered. SetGridQuery checks for null because it also runs during initialization.
        /// The other handlers are only reachable from the rendered UI and use the grid directly.
        /// </summary>
        public SfGrid<Company> Grid { get; set; }

        /// <summary>
        /// Rebuilt from scratch by SetGridQuery and passed to the grid's Query attribute. Its
        /// parameters travel with every OData request the grid makes.
        /// </summary>
        public Syncfusion.Blazor.Data.Query GridQuery { get; set; }

        /// <summary>
        /// The four search criteria below are mirrored into AppData each time SetGridQuery runs,
        /// and are read back from it in OnInitializedAsync.
        /// </summary>
        public string SearchText { get; set; }
        public string SearchInfoText { get; set; }
        /// <summary>
        /// A relation Id picked in the relation combo box. Null means no relation filter, and the
        /// parameter is then left out of the query.
        /// </summary>
        public Guid? SearchRelation { get; set; }
        public bool SearchMine { get; set; }
        /// <summary>
        /// Turns on grid filtering, the Excel-style filter settings and the checkbox column. Every
        /// bulk action resets it to false when it finishes.
        /// </summary>
        private bool Advanced { get; set; }
        /// <summary>
        /// True only when exactly two rows are selected. It enables the Merge Companies menu entry.
        /// </summary>
        private bool MergeCheck { get; set; }
        /// <summary>
        /// Written both by SetGridQuery, which looks at the criteria, and by SelectHandler, which
        /// looks at the selection. Whichever ran last decides whether the export entries are
        /// enabled.
        /// </summary>
        private bool ExportCheck { get; set; }
        /// <summary>
        /// This flag and the two below are set while the matching export runs, which disables that
        /// export's menu entry and prevents a second export from starting at the same time.
        /// </summary>
        private bool ExportingToExcel { get; set; }
        private bool ExportingToCsv { get; set; }
        private bool ExportingToPdf { get; set; }
        /// <summary>
        /// Captured reference to the KAM picker. Its DataChanged callback goes to
        /// UpdateCompaniesKAM.
        /// </summary>
        private Pages.Selectors.EmployeeSelectDlg KAMSelectDialog { get; set; }
        /// <summary>
        /// True while at least one row is selected. It enables the KAM, InfoTag and campaign bulk
        /// actions.
        /// </summary>
        private bool SelectCheck { get; set; }
        /// <summary>
        /// Captured reference to the InfoTag picker, whose choice is passed to SelectInfoTag.
        /// </summary>
        private Pages.Selectors.InfoPick InfoTagSelectDialog { get; set; }

        /// <summary>
        /// Captured reference to the campaign picker, whose choice is passed to
        /// UpdateCampaignWithCompany.
        /// </summary>
        private CampaignSelectDlg CampaignSelectDlg { get; set; }
        /// <summary>
        /// Captured reference to the InfoTag editor. It receives InfoTag as a parameter, and its
        /// DataChanged callback goes to AddInfoTag.
        /// </summary>
        private InfoTagEdit InfoTagEdit { get; set; }

        /// <summary>
        /// Captured reference to the relation picker that ChangeRelations opens. Its result goes to
        /// UpdateCompaniesRelation.
        /// </summary>
        private RelationPick RelationChangeDialog { get; set; }


        [Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private Syncfusion.Blazor.Popups.SfDialogService dialogService { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Filled with every localized string when the page initializes.
        /// </summary>
        private IEnumerable<LocalizedString> labels { get; set; }

        #endregion

        #region json

        [Inject]
        public IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// The custom field record of the company last looked up by FindUdef. It can be a
        /// placeholder that holds only a CompanyId while LoadNewUdefAsync is still running.
        /// </summary>
        private CompanyUdef CompanyUdefValues { get; set; } = new CompanyUdef();

        /// <summary>
        /// All custom field records loaded at initialization. FindUdef appends placeholders to it,
        /// and LoadNewUdefAsync swaps each placeholder for the record the server returns.
        /// </summary>
        private List<CompanyUdef> UdefValuesList { get; set; } = new List<CompanyUdef>();

        /// <summary>
        /// An instance used only to call GetUdefValues, which merges a company's record with the
        /// field definitions.
        /// </summary>
        private Field Fields {get;set;} = new Field();

        
        
                
        /// <summary>
        /// The template tag for the bulk InfoTag action. SelectInfoTag replaces it, the editor
        /// receives it, and AddInfoTag copies it once for each selected company.
        /// </summary>
        private InfoTag InfoTag { get; set; } = new InfoTag();
        
        /// <summary>
        /// Builds an absolute URL from the HttpClient base address. The $expand clause loads the
        /// primary and secondary relation names, the country and the KAM names, which feed the
        /// dotted grid columns such as RelationPrimNavigation.Name. The grid's data manager and the
        /// export fallback in ExportCompanies both call this method, so an export without a
        /// selection reads the same endpoint the grid shows.
        /// </summary>
        private string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odcompanies?$expand=relationprimnavigation($select=name),relationsecnavigation($select=name),countrynavigation,kamnavigation($select=FirstNames,LastNames,FullName)";
        }

        /// <summary>
        /// Calls the JavaScript function showToolTips once, after the first render. By then the
        /// toolbar buttons that carry data-bs-toggle tooltip attributes exist in the DOM.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {

                await JsRuntime.InvokeVoidAsync("showToolTips");
            }



        }
        /// <summary>
        /// Runs after each data load of the grid. RecordClickHandler stores the clicked row index
        /// before it navigates away. If AppData still holds a company in its context together with
        /// that index, the same row is selected again, so coming back to the page highlights the
        /// row the user left from. The page then renders again to show the result.
        /// </summary>
        public async Task OnDataBound(object args)
        {
            if (appData.crmContext.company is not null)
            {
                if (appData.crmContext.selectedrowindex.HasValue)
                {
                    await Grid.SelectRowAsync(appData.crmContext.selectedrowindex.Value);
                }
            }

            await InvokeAsync(() =>
            {
                StateHasChanged();
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Points at an OData function that returns the contacts of one company. The company Id is
        /// not part of this URL; GetContactsQuery supplies it as a query parameter.
        /// </summary>
        private string GetContactOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odcontacts/getcompanycontacts()";
        }
        /// <summary>
        /// Used by the detail template of each expanded company row. It adds a CompanyId parameter
        /// with the company's Guid as a string, so the nested contact grid asks only for that
        /// company's contacts.
        /// </summary>
        public Syncfusion.Blazor.Data.Query GetContactsQuery(Company company)
        {
            return new Syncfusion.Blazor.Data.Query()
                .AddParams("CompanyId", company.ID.ToString());
        }

        /// <summary>
        /// Handler for the Advanced settings checkbox. The flag it sets changes the filtering, the
        /// filter settings and the checkbox column on the next render.
        /// </summary>
        public void AdvancedChecked(ChangeEventArgs<bool> args)
        {
            Advanced = args.Checked;
        }



        /// <summary>
        /// The steps run in a fixed order. Page history is cleared and the current URI is added, so
        /// editors and views opened from here can navigate back to this page. The criteria are
        /// restored from AppData before SetGridQuery builds the first query. The relation cache is
        /// fetched only while AppData holds none, so it is loaded once and then reused across
        /// visits. ColumnsLoaded is set after the custom field attempt whatever its outcome.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Load localization labels
            labels = Loc.GetAllStrings();

            // clear the backmap in history ( from other pages )
            appData.ClearPageHistory();
            // set current Uri
            appData.AddPageToHistory(navigationManager.Uri);

            // Restore Searchtext from appData
            SearchText = appData.CompanySearchText;
            // The info text, relation and Mine criteria are restored the same way as the search
            // text. The Mine value is overwritten again below from local storage.
            SearchInfoText = appData.CompanySearchInfoText;
            SearchRelation = appData.CompanySearchRelation;
            SearchMine = appData.CompanySearchMine;

            // Load Relationscache
            if (appData.RelationsCache == null)
            {
                // The cached array is the DataSource of the relation combo box in the search form.
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");
            }

            //Get Custom Fields Definition and Values
            this.CompanyCustomFieldsWithValues = new();
            // Both requests share one try block. If the definitions request throws, the values
            // request is not made and the defaults stay in place: an empty UdefValuesList and a
            // null CompanyCustomFields.
            try
            {

                var customFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (customFields is not null)
                {
                    // Only definitions whose FieldPlacement equals "Firma" are kept. Each of them
                    // becomes a grid column.
                    this.CompanyCustomFields = customFields.Where(field => field.FieldPlacement == "Firma").ToList();
                }
                var udefvalues = await Http.GetFromJsonAsync<CompanyUdef[]>("api/companyudef");
                if (udefvalues is not null)
                {
                    // Replaces the empty default list, so FindUdef searches the full set of
                    // records from the server.
                    UdefValuesList = udefvalues.ToList();
                }
            }
            catch (Exception e)
            {
                // Only the message is written to the console. The page goes on without custom
                // field columns or values.
                Console.WriteLine(e.Message);
            }
            // Must come after the block above so that the grid is built with every custom field
            // column it can have.
            this.ColumnsLoaded = true;

            //load Searchmine from localstorage
            try
            {
                // local storage is read through JS interop. OnSearchMineChange writes the value as
                // "True" or "False" using bool.ToString. Convert.ToBoolean reads those strings
                // without regard to case, so "True" gives true. A missing or empty item gives
                // false without parsing.
                string result = await JsRuntime.InvokeAsync<string>("localStorage.getItem", "CompSearchMine");
                Console.WriteLine("Result from localStorage: " + result);
                // A stored text other than a boolean makes Convert.ToBoolean throw a
                // FormatException. The catch below then sets SearchMine to false.
                SearchMine = !(string.IsNullOrEmpty(result)) && Convert.ToBoolean(result);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                SearchMine = false;
            }
            // Grid is still null at this point, so SetGridQuery only builds the query, stores the
            // criteria in AppData and sets ExportCheck. The grid picks up GridQuery when it first
            // renders.
            SetGridQuery();

        }
        /// <summary>
        /// Loads the custom field values of one company into CompanyUdefValues and
        /// CompanyCustomFieldsWithValues, which are shared across the page. When the company has no
        /// entry in UdefValuesList, an empty record is added to UdefValuesList and a new record is
        /// posted and then read back in the background, after which the page renders again.
        /// </summary>
        public void FindUdef(Guid id)
        {
            // Only the first record whose CompanyId matches is used. A list holding two records
            // for the same company resolves to the earlier one.
            CompanyUdefValues = UdefValuesList.FirstOrDefault(u=> u.CompanyId ==id);
            // The placeholder is added to the list before the request starts. Further template
            // cells of the same company, rendered in the same pass, then find it and do not post
            // again.
            if (CompanyUdefValues == null)
            {
                var newUdef = new CompanyUdef
                {
                    CompanyId = id
                };
                UdefValuesList.Add(newUdef);
                CompanyUdefValues = newUdef;
                // The task is discarded, so FindUdef returns at once and the template renders with
                // the placeholder's empty values until the task re-renders the page.
                _ = LoadNewUdefAsync(newUdef);

            }
            // Runs on both paths.
            this.CompanyCustomFieldsWithValues = Fields.GetUdefValues(this.CompanyUdefValues, this.CompanyCustomFields);

        }

        /// <summary>
        /// Posts the placeholder, then reads the company's record back by CompanyId. If the read
        /// returns a record, the placeholder is removed from the list by reference and the server's
        /// record is added in its place. A new render is then scheduled through InvokeAsync. On
        /// that render the templates call FindUdef again and find the server's record. If the read
        /// returns null, the placeholder stays in the list.
        /// </summary>
        private async Task LoadNewUdefAsync(CompanyUdef newUdef)
        {
            await Http.PostAsJsonAsync("api/companyudef", newUdef);
            var udefvalue = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + newUdef.CompanyId.ToString());
            if (udefvalue is not null)
            {
                UdefValuesList.Remove(newUdef);
                UdefValuesList.Add(udefvalue);
                await InvokeAsync(StateHasChanged);
            }
        }
        /// <summary>
        /// Returns the first value the field holds, checked in this order: string, int, float,
        /// date. A field whose UdefValueString is an empty string returns that empty string even
        /// when a number is also set. Dates are formatted with ToShortDateString in the current
        /// culture. A null field, or a field with no value, gives string.Empty.
        /// </summary>
        public string GetValue(Field field)
        {
            if (field is not null)
            {
                if (field.UdefValueString is not null)
                {
                    return field.UdefValueString;
                }
                if (field.UdefValueInt.HasValue)
                {
                    return field.UdefValueInt.ToString();
                }
                if (field.UdefValueFloat.HasValue)
                {
                    return field.UdefValueFloat.ToString();
                }
                if (field.UdefValueDateTime.HasValue)
                {
                    return field.UdefValueDateTime.Value.ToShortDateString();
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// A cell index of -1 is skipped, and so is a click on the checkbox column. A checkbox
        /// click therefore only selects or deselects the row and does not open the company.
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<Company> args)
        {
            // only navigate when Columntype is not checkbox
            if (args.CellIndex > -1 && (args.Column.Type != ColumnType.CheckBox))
            {
                // Before navigating, the row index is stored for OnDataBound and the current URI
                // is added to the page history, so the company view can return here and restore
                // the highlighted row.
                var id = args.RowData.ID;
                //---------- Set Current Rowindex valu to Appdata to restore position in browser ---///                
                appData.crmContext.selectedrowindex = args.RowIndex;
                appData.AddPageToHistory(navigationManager.Uri);
                navigationManager.NavigateTo("/company/view/" + id, false, false);
            }
        }
        /// <summary>
        /// Handles clicks in the nested contact grid. It writes the contact's row index into the
        /// same AppData slot that the company grid uses, and unlike the company click it adds no
        /// history entry before navigating to the contact view.
        /// </summary>
        public void RecordContactClickHandler(RecordClickEventArgs<Contact> args)
        {
            if (args.CellIndex > -1)
            {
                var id = args.RowData.ID;
                //---------- Set Current Rowindex value to Appdata to restore position in browser ---///                
                appData.crmContext.selectedrowindex = args.RowIndex;
                navigationManager.NavigateTo("/contact/view/" + id, false, false);
            }
        }

        /// <summary>
        /// Each criterion that is set is added as a parameter of a new query: text values only when
        /// non-empty, the relation only when not null, Mine only when true. With an empty search
        /// and Mine switched on, the query carries SearchMine alone. The criteria are then stored
        /// in AppData and ExportCheck is derived from them. Last, the grid is refreshed, unless it
        /// has not been rendered yet.
        /// </summary>
        private void SetGridQuery()
        {
            var Gridquery = new Syncfusion.Blazor.Data.Query();
            if (!string.IsNullOrEmpty(SearchText))
            {
                // The text is escaped before it is added. For example, "A&B" becomes "A%26B", so
                // the ampersand cannot split the OData request's parameters.
                Gridquery = Gridquery.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }
            if (!string.IsNullOrEmpty(SearchInfoText))
            {
                Gridquery = Gridquery.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));
            }
            if (SearchRelation != null)
            {
                // The nullable Guid is passed as an object. The data manager puts its value into
                // the request URL.
                Gridquery = Gridquery.AddParams("SearchRelation", SearchRelation);
            }
            if (SearchMine)
            {
                Gridquery = Gridquery.AddParams("SearchMine", SearchMine);
            }
            GridQuery = Gridquery;

            // Store data for browning back to this page
            appData.CompanySearchText = SearchText;
            appData.CompanySearchInfoText = SearchInfoText;
            appData.CompanySearchRelation = SearchRelation;
            appData.CompanySearchMine = SearchMine;
            //----------  ExportExcel --------------------
            //-- is calculated in SelectHandler -- //
            if (!(string.IsNullOrEmpty(SearchText)) || !(string.IsNullOrEmpty(SearchInfoText)) || SearchRelation.HasValue || SearchMine)
            {
                ExportCheck = true;
            }
            else
            {
                ExportCheck = false;
            }
            // Guards the call made during OnInitializedAsync, before the reference capture has
            // run.
            if (Grid != null)
            {
                Grid.Refresh();
            }
        }


        /// <summary>
        /// Runs when the text box commits its value. The InfoTag search field's DataChanged also
        /// calls it. Either way the full query is rebuilt.
        /// </summary>
        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        /// <summary>
        /// Runs on every keystroke. It only updates SearchText and sends no request; the query
        /// waits for the change event.
        /// </summary>
        public void SearchTextOnInput(Microsoft.AspNetCore.Components.ChangeEventArgs e)
        {
            SearchText = e.Value.ToString();
        }

        /// <summary>
        /// Runs when the relation combo box changes, including when it is cleared. Clearing sets
        /// SearchRelation to null, which drops the relation parameter.
        /// </summary>
        public void SearchRelationChanged()
        {
            SetGridQuery();
        }
        /// <summary>
        /// Declared async void because it serves as an event callback. The new value is saved to
        /// local storage first, as "True" or "False", which OnInitializedAsync reads on the next
        /// visit. The query is then rebuilt.
        /// </summary>
        public async void OnSearchMineChange(ChangeEventArgs<bool> args)
        {
            if (args.Checked == true)
            {
                SearchMine = true;
            }
            else
            {
                SearchMine = false;
            }
            //save setting in localstorage
            await JsRuntime.InvokeVoidAsync("localStorage.setItem", "CompSearchMine", SearchMine.ToString());
            SetGridQuery();
        }

        /// <summary>
        /// A new, empty CrmContext is set before navigating. The editor then starts without a
        /// company, and OnDataBound no longer selects a row when the user comes back.
        /// </summary>
        public void AddCompany()
        {
            appData.crmContext = new CrmContext();
            appData.AddPageToHistory(navigationManager.Uri);
            navigationManager.NavigateTo("company/edit/new", false, false);
        }
        /// <summary>
        /// Resets all four criteria. SetGridQuery then writes the empty values to AppData, sets
        /// ExportCheck to false and refreshes the grid. Column filters are stored in the grid
        /// itself, so they are cleared separately afterwards.
        /// </summary>
        public async Task ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchRelation = null;
            SearchMine = false;
            SetGridQuery();
            await Grid.ClearFilteringAsync();

        }
        /// <summary>
        /// Non-empty search text is escaped and appended as a route segment. Null or empty text
        /// opens the route without a segment.
        /// </summary>
        public void SearchCvr()
        {
            if (SearchText != null && SearchText != "")
            {
                navigationManager.NavigateTo("cvrvirksomhed/browse/" + Uri.EscapeDataString(SearchText), false, false);
            }
            else
            {
                navigationManager.NavigateTo("cvrvirksomhed/browse", false, false);
            }
        }

        /// <summary>
        /// Opens the column chooser at fixed coordinates 400 and 20, then renders again.
        /// </summary>
        public async Task ColumnsClicked()
        {
            await Grid.OpenColumnChooserAsync(400, 20);
            StateHasChanged();
        }


        /// <summary>
        /// The selected records are handed over through AppData to the merge page. The menu entry
        /// is enabled only when MergeCheck is true, that is, when exactly two rows are selected.
        /// </summary>
        private async Task MergeCompanies()
        {
            // Store data for browning back to this page
            appData.CompaniesToMerge = await Grid.GetSelectedRecordsAsync();
            appData.AddPageToHistory(navigationManager.Uri);
            navigationManager.NavigateTo("MergeCompanies", false, false);

        }
        /// <summary>
        /// Runs on both row selection and row deselection, and recomputes all three flags from the
        /// current selection count. With 0 rows all three are false. With 1 row Merge is false and
        /// Export and Select are true. With 2 rows all three are true. With 3 or more Merge is
        /// false again. At 0 rows ExportCheck becomes false even when search criteria are set,
        /// replacing the value that SetGridQuery derived.
        /// </summary>
        private void SelectHandler()
        {
            //get selected count

            if (Grid.SelectedRecords.Count > 0)
            {
                if (Grid.SelectedRecords.Count == 2)
                {
                    MergeCheck = true;
                }
                else
                {
                    MergeCheck = false;
                }
                ExportCheck = true;
                SelectCheck = true;

            }
            else
            {
                MergeCheck = false;
                ExportCheck = false;
                SelectCheck = false;
            }
        }


        /// <summary>
        /// With a selection, only the selected records are exported. Without one, the companies
        /// matching the current criteria are read again from the OData endpoint. Flurl encodes each
        /// value itself, so the criteria are not escaped here the way SetGridQuery escapes them.
        /// NullValueHandling.Remove drops only null values. SearchMine is a bool and is therefore
        /// always sent, for example as SearchMine=False. An empty search text is sent as an empty
        /// parameter.
        /// </summary>
        private async Task<IEnumerable<Company>> ExportCompanies()
        {
            if (Grid.SelectedRecords.Count > 0)
            {
                return await Grid.GetSelectedRecordsAsync();
            }
            else
            {

                //----retrieve searched companies from API ---------
                var url = new Url(GetOdataAddress())
                    .SetQueryParam("SearchText", SearchText, NullValueHandling.Remove)
                    .SetQueryParam("SearchInfoText", SearchInfoText, NullValueHandling.Remove)
                    .SetQueryParam("SearchRelation", SearchRelation, NullValueHandling.Remove)
                    .SetQueryParam("SearchMine", SearchMine, NullValueHandling.Remove);

                // The response is read as a stream and deserialized into ODataCompanyResult. Its
                // value collection holds the companies.
                var result = await Http.GetAsync(url);
                var contentStream = await result.Content.ReadAsStreamAsync();
                var companies = await JsonSerializer.DeserializeAsync<ODataCompanyResult>(contentStream);

                return companies.value;

            }
        }


        /// <summary>
        /// The flag disables the Excel entry while the export runs. DataSource replaces the grid's
        /// paged data with the full export set. IncludeTemplateColumn brings in the custom field
        /// columns, which are template columns; ExcelQueryCellInfoHandler fills their cell values.
        /// </summary>
        private async Task ExportToExcel()
        {
           
            ExportingToExcel = true;
            toastService.ShowToast(new ToastOptions() { Title = Loc["Exporting"], Content = Loc["Exporting to Excel..."], ShowProgressBar = true, ProgressBarDirection = Syncfusion.Blazor.Notifications.ProgressDirection.RTL });
            var prop = new ExcelExportProperties()
            {
                DataSource = await ExportCompanies(),
                IncludeTemplateColumn = true,

                FileName = "Companies.xlsx",
                IncludeHeaderRow = true,
            };

            await Grid.ExportToExcelAsync(prop);
           
            ExportingToExcel = false;
        }
        /// <summary>
        /// Uses the same ExcelExportProperties type as the Excel export, with its own file name and
        /// flag. IncludeTemplateColumn is not set here.
        /// </summary>
        private async Task ExportToCsv()
        {
            ExportingToCsv = true;
            toastService.ShowToast(new ToastOptions() { Title = Loc["Exporting"], Content = Loc["Exporting to Csv..."], ShowProgressBar = true, ProgressBarDirection = Syncfusion.Blazor.Notifications.ProgressDirection.RTL });
            var prop = new ExcelExportProperties()
            {

                DataSource = await ExportCompanies(),
                FileName = "Companies.csv",
                IncludeHeaderRow = true,
            };
            await Grid.ExportToCsvAsync(prop);

            ExportingToCsv = false;
        }
        /// <summary>
        /// Fills export cells for the custom field columns. The Active and CRMAvailable columns are
        /// skipped. For a column whose Field matches a definition's FieldName, the value is read by
        /// reflection from the CompanyUdef property named by that definition's FieldType, using the
        /// row company's record. If the company has no record, or no such property exists, the cell
        /// value is null. This method does not call FindUdef, so exporting creates no placeholders.
        /// </summary>
        public void ExcelQueryCellInfoHandler(ExcelQueryCellInfoEventArgs<Company> args)
        {
            if (args.Column.Field != "Active" && args.Column.Field != "CRMAvailable")
            {
                foreach (var customField in CompanyCustomFields ?? new List<CustomFields>())
                {
                    if (args.Column.Field == customField.FieldName)
                    {
                        var udefvalues = UdefValuesList.FirstOrDefault(p => p.CompanyId == args.Data.ID);
                        var propInfo = typeof(CompanyUdef).GetProperty(customField.FieldType);
                        args.Cell.Value = udefvalues is null ? null : propInfo?.GetValue(udefvalues);
                        break;
                    }
                }
            }

        }


        /// <summary>
        /// Opens the relation picker, whose menu entry is always enabled. The picked relation comes
        /// back through the picker's DataChanged callback to UpdateCompaniesRelation.
        /// </summary>
        private async Task ChangeRelations()
        {
            RelationChangeDialog.Show();
        }

        /// <summary>
        /// Sets the picked relation as the primary relation of the selected companies, one PUT per
        /// company, the same way the company editors save a company.
        /// </summary>
        private async Task UpdateCompaniesRelation(Guid? guid)
        {
            // A null Guid, such as an empty choice in the picker, does nothing. Otherwise the user
            // confirms, the picker is hidden and each selected company is sent in its own PUT, one
            // after another, before the toast appears.
            if (guid.HasValue)
            {
                if (await dialogService.ConfirmAsync("Are you sure you want to change this relation?", "Relation change") == true)
                {
                    RelationChangeDialog.ShowPickDialog = false;
                    var companies = await Grid.GetSelectedRecordsAsync();
                    foreach (var company in companies)
                    {
                        company.RelationPrim = guid;
                        await Http.PutAsJsonAsync($"api/Companies/{company.ID}", company);
                    }
                    toastService.ShowToast(new ToastOptions() { Title = Loc["Change Relation"], Content = Loc["Changed relation on companies..."] });
                    // As after every bulk action, advanced mode is turned off, the selection is
                    // cleared and the grid reloads. The reload shows the new primary relation
                    // names.
                    Advanced = false;
                    // update grid
                    await Grid.ClearSelectionAsync();
                    await Grid.Refresh();
                }
            }
        }

        /// <summary>
        /// Same flow as the Excel export, with a PDF in landscape orientation and its own
        /// in-progress flag.
        /// </summary>
        private async Task ExportToPdf()
        {
            ExportingToPdf = true;
            toastService.ShowToast(new ToastOptions() { Title = Loc["Exporting"], Content = Loc["Exporting to Pdf..."], ShowProgressBar = true, ProgressBarDirection = Syncfusion.Blazor.Notifications.ProgressDirection.RTL });
            var prop = new PdfExportProperties()
            {

                DataSource = await ExportCompanies(),
                FileName = "Companies.pdf",
                IncludeHeaderRow = true,
                PageOrientation = PageOrientation.Landscape,
            };
            await Grid.ExportToPdfAsync(prop);
            ExportingToPdf = false;
        }

        /// <summary>
        /// Unlike the relation change, all selected companies go in one PUT. The tripled braces in
        /// the interpolated string produce literal braces, so the route segment is the Guid in its
        /// default format wrapped in braces. A null Guid does nothing.
        /// </summary>
        private async Task UpdateCompaniesKAM(Guid? guid)
        {
            if (guid.HasValue)
            {
                if (await dialogService.ConfirmAsync("Are you sure you want to change this KAM?", "KAM change") == true)
                {
                    KAMSelectDialog.ShowPickDialog = false;
                    var companies = await Grid.GetSelectedRecordsAsync();
                    await Http.PutAsJsonAsync($"api/Companies/UpdateCompanies/{{{guid}}}", companies);
                    toastService.ShowToast(new ToastOptions() { Title = Loc["Change KAM"], Content = Loc["Changed KAM on companies..."] });
                    Advanced = false;
                    // update grid
                    await Grid.ClearSelectionAsync();
                    await Grid.Refresh();
                }
            }

        }

        /// <summary>
        /// A null choice is ignored. A new InfoTag holding only the picked text replaces the
        /// template, and the editor is opened so the user can complete it before AddInfoTag runs.
        /// </summary>
        private void SelectInfoTag(InfoPickItem infoPick)
        {
            if (infoPick != null)
            {
                InfoTag = new InfoTag()
                {
                    Text = infoPick.Text
                };
                EditInfoTag();
            }
        }
        /// <summary>
        /// Opens the InfoTag editor. Its DataChanged callback then calls AddInfoTag.
        /// </summary>
        private void EditInfoTag()
        {
            InfoTagEdit.ShowEditor();
        }
        /// <summary>
        /// Runs after the editor saves. After confirmation, one copy of the template is made for
        /// each selected company, and all copies are posted together in one request.
        /// </summary>
        private async Task AddInfoTag()
        {
            if (await dialogService.ConfirmAsync("Are you sure you want to add this InfoTag?", "Add InfoTag") == true)
            {
                var companies = await Grid.GetSelectedRecordsAsync();
                var infoTags = new List<InfoTag>();
                foreach (var company in companies)
                {
                    // A JSON round trip gives each company its own InfoTag object. Setting Company
                    // on one copy therefore leaves the template and the other copies unchanged.
                    var infoTag = JsonSerializer.Deserialize<InfoTag>(JsonSerializer.Serialize(InfoTag));
                    infoTag.Company = company.ID;
                   
                    infoTags.Add(infoTag);
                }
                await Http.PostAsJsonAsync($"api/InfoTags/AddInfoTags", infoTags);
                toastService.ShowToast(new ToastOptions() { Title = Loc["Add InfoTag"], Content = Loc["Added InfoTag to companies..."] });
                Advanced = false;
                // update grid
                await Grid.ClearSelectionAsync();
                await Grid.Refresh();
            }
        }


        /// <summary>
        /// Joins the company Ids into one string, each followed by a semicolon. For two companies
        /// the body is "id1;id2;", with a trailing separator, and an empty list gives an empty
        /// body. The campaign Id goes into Parameters; a null Guid? becomes an empty string through
        /// ToString. The result is posted as the addcompaniestocampaign command.
        /// </summary>
        private async Task AddCompaniesToCampaign(Guid? campaignId,  List<Company> companies)
        {
            string addCompanies = "";
            if (companies.Count > 0)
            {
 
                foreach (var company in companies)
                {
                    addCompanies = addCompanies + company.ID.ToString() + ";";
                }
              
            }
            Command command = new Command();
            command.CommandId = "addcompaniestocampaign";
            command.Body = addCompanies;
            command.Parameters = campaignId.ToString();

            await Http.PostAsJsonAsync($"api/commands", command);
        }


        /// <summary>
        /// A null Guid does nothing. Otherwise, after confirmation, the picker is hidden and the
        /// selected companies are sent through AddCompaniesToCampaign before the usual reset of
        /// advanced mode and selection.
        /// </summary>
        private async Task UpdateCampaignWithCompany(Guid? guid)
        {
            if (guid.HasValue)
            {
                if (await dialogService.ConfirmAsync("Are you sure you want to add the selected companies to this campaign?", "Add to campaign") == true)
                {
                    CampaignSelectDlg.ShowPickDialog = false;
                    var companies = await Grid.GetSelectedRecordsAsync();
                    await AddCompaniesToCampaign(guid, companies);
                    toastService.ShowToast(new ToastOptions() { Title = Loc["Add Company"], Content = Loc["Added Company to Campaign..."] });
                    Advanced = false;
                    // update grid
                    await Grid.ClearSelectionAsync();
                    await Grid.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds the page in this order: title, search form, toolbar with menu, the grid (only
        /// once ColumnsLoaded is true), the five dialogs, and a style block. Many values are read
        /// at render time: the criteria, Advanced and the Check and Exporting flags. A change to
        /// any of them therefore shows up after the next render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "content-wrapper");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-xxl flex-grow-1 container-p-y");

            builder.OpenElement(5, "h4");
            builder.AddAttribute(6, "class", "py-0 mb-3");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "text-muted fw-light");
            builder.AddContent(9, Loc["Companies"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-datatable table-responsive pt-0");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "id", "DataTables_Table_0_wrapper");
            builder.AddAttribute(16, "class", "dataTables_wrapper dt-bootstrap5 no-footer");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "card-header flex-column flex-md-row content");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "head-label text-left");
            builder.AddAttribute(21, "style", " display:flex ; flex-wrap: wrap; justify-content: space-between; align-items: center;");

            // search criteria
            builder.OpenElement(22, "form");
            builder.AddAttribute(23, "autocomplete", "off");
            builder.AddAttribute(24, "class", "dt_adv_search");
            builder.AddAttribute(25, "method", "GET");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row pt-3");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-12");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "row g-3");

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "col-12 col-sm-6 col-lg-3");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "form-floating form-floating-outline");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(36);
            builder.AddAttribute(37, "id", "searchtextid");
            // The text box is bound two ways through Value and ValueChanged. OnInput keeps
            // SearchText current on each keystroke, and OnChange rebuilds the query once the value
            // is committed.
            builder.AddAttribute(38, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, SearchTextChanged));
            builder.AddAttribute(39, "Placeholder", Loc["CompanySearchString"].Value);
            builder.AddAttribute(40, "OnInput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, SearchTextOnInput));
            builder.AddAttribute(41, "CssClass", "form-control");
            builder.AddAttribute(42, "Value", SearchText);
            builder.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
            builder.AddAttribute(44, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
            builder.CloseComponent();
            builder.OpenElement(45, "label");
            builder.AddAttribute(46, "class", "sf-label");
            builder.AddContent(47, Loc["CompanySearchString"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "col-12 col-sm-6 col-lg-3");
            // The InfoTag search field writes its text to SearchInfoText through InfoTextChanged,
            // and its DataChanged callback rebuilds the query.
            builder.OpenComponent<InfoPickCompanyField>(50);
            builder.AddAttribute(51, "DataChanged", EventCallback.Factory.Create(this, SearchTextChanged));
            builder.AddAttribute(52, "InfoText", SearchInfoText);
            builder.AddAttribute(53, "InfoTextChanged", EventCallback.Factory.Create<string>(this, value => SearchInfoText = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col-12 col-sm-6 col-lg-3");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "form-floating form-floating-outline");
            // The relation combo box lists the cached relations, showing Name and storing Id.
            // ValueChanged keeps SearchRelation in sync, and the ValueChange event below rebuilds
            // the query. The clear button sets the value to null.
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<Guid?, Relation>>(58);
            builder.AddAttribute(59, "id", "primrel");
            builder.AddAttribute(60, "CssClass", "select2 form-select");
            builder.AddAttribute(61, "PopupHeight", "230px");
            builder.AddAttribute(62, "Autofill", true);
            builder.AddAttribute(63, "ShowClearButton", true);
            builder.AddAttribute(64, "DataSource", appData.RelationsCache);
            builder.AddAttribute(65, "Value", SearchRelation);
            builder.AddAttribute(66, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchRelation = value));
            builder.AddAttribute(67, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchRelation));
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(comboBuilder =>
            {
                comboBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxEvents<Guid?, Relation>>(69);
                comboBuilder.AddAttribute(70, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, Relation>>(this, SearchRelationChanged));
                comboBuilder.CloseComponent();
                comboBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(71);
                comboBuilder.AddAttribute(72, "Text", "Name");
                comboBuilder.AddAttribute(73, "Value", "Id");
                comboBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenElement(74, "label");
            builder.AddAttribute(75, "for", "primrel");
            builder.AddAttribute(76, "class", "control-label control-label-narrow");
            builder.AddContent(77, Loc["Relation"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "col-12 col-sm-6 col-lg-3");
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "d-flex align-items-center h-100");
            // The Mine checkbox is bound to SearchMine. Its ValueChange goes to
            // OnSearchMineChange, which saves the setting and requeries.
            builder.OpenComponent<SfCheckBox<bool>>(82);
            builder.AddAttribute(83, "Label", Loc["Mine"].Value);
            builder.AddAttribute(84, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, OnSearchMineChange));
            builder.AddAttribute(85, "Checked", SearchMine);
            builder.AddAttribute(86, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SearchMine = value));
            builder.AddAttribute(87, "CheckedExpression", (Expression<Func<bool>>)(() => SearchMine));
            builder.CloseComponent();
            // The Advanced checkbox is bound to Advanced through both CheckedChanged and the
            // ValueChange handler.
            builder.OpenComponent<SfCheckBox<bool>>(88);
            builder.AddAttribute(89, "Label", Loc["Advanced settings"].Value);
            builder.AddAttribute(90, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, AdvancedChecked));
            builder.AddAttribute(91, "Checked", Advanced);
            builder.AddAttribute(92, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Advanced = value));
            builder.AddAttribute(93, "CheckedExpression", (Expression<Func<bool>>)(() => Advanced));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // toolbar buttons and menu
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "me-3");
            builder.AddAttribute(96, "style", "margin-left:15px; margin-top:19px");

            builder.OpenElement(97, "button");
            builder.AddAttribute(98, "type", "button");
            builder.AddAttribute(99, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size ");
            builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearCriteria));
            builder.AddAttribute(101, "data-bs-toggle", "tooltip");
            builder.AddAttribute(102, "data-bs-placement", "bottom");
            builder.AddAttribute(103, "data-bs-custom-class", "tooltip-secondary");
            builder.AddAttribute(104, "title", "Clear Criteria");
            builder.AddMarkupContent(105, "<i class=\"me-2 mdi mdi-filter-off icon\"></i>");
            builder.CloseElement();

            builder.OpenElement(106, "button");
            builder.AddAttribute(107, "type", "button");
            builder.AddAttribute(108, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size");
            // Refresh reloads the current page of the grid with the existing GridQuery, without
            // reading the criteria again.
            builder.AddAttribute(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Grid.Refresh()));
            builder.AddAttribute(110, "data-bs-toggle", "tooltip");
            builder.AddAttribute(111, "data-bs-placement", "bottom");
            builder.AddAttribute(112, "data-bs-custom-class", "tooltip-secondary");
            builder.AddAttribute(113, "title", "Refresh");
            builder.AddMarkupContent(114, "<i class=\"me-2 mdi mdi-refresh\"></i>");
            builder.CloseElement();

            builder.OpenElement(115, "button");
            builder.AddAttribute(116, "type", "button");
            builder.AddAttribute(117, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size");
            builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ColumnsClicked));
            builder.AddAttribute(119, "data-bs-toggle", "tooltip");
            builder.AddAttribute(120, "data-bs-placement", "bottom");
            builder.AddAttribute(121, "data-bs-custom-class", "tooltip-secondary");
            builder.AddAttribute(122, "title", "Columns");
            builder.AddMarkupContent(123, "<i class=\"me-2 mdi mdi-format-columns\"></i>");
            builder.CloseElement();

            // The menu toggle is static markup. It opens the list that follows through its
            // data-bs-toggle attribute, with no Blazor handler.
            builder.AddMarkupContent(124, "<button type=\"button\" class=\"btn btn-primary btn-icon rounded-pill dropdown-toggle hide-arrow\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\" style=\"margin-left:5px; margin-top:auto\"><i class=\"mdi mdi-dots-vertical\"></i></button>");

            builder.OpenElement(125, "ul");
            builder.AddAttribute(126, "class", "dropdown-menu dropdown-menu-end");

            builder.OpenElement(127, "li");
            builder.OpenElement(128, "a");
            builder.AddAttribute(129, "class", "dropdown-item");
            builder.AddAttribute(130, "href", "javascript:void(0);");
            builder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddCompany));
            builder.AddMarkupContent(132, "<i class=\"mdi mdi-plus-circle-outline me-2\"></i>");
            builder.AddContent(133, Loc["Add Company"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(134, "li");
            builder.OpenElement(135, "a");
            builder.AddAttribute(136, "class", "dropdown-item");
            builder.AddAttribute(137, "href", "javascript:void(0);");
            builder.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchCvr));
            builder.AddMarkupContent(139, "<i class=\"mdi mdi-magnify me-2\"></i>");
            builder.AddContent(140, Loc["SearchCVR"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Disabled states: Merge needs exactly two selected rows. Each export needs criteria
            // or a selection, and no run of the same export in progress. Change Relation passes
            // null, so no Disabled attribute is set. KAM, InfoTag and campaign each need at least
            // one selected row.
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, MergeCompanies), !MergeCheck, "mdi-table-merge-cells", "Merge Companies");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, ExportToExcel), !ExportCheck || ExportingToExcel, "mdi-file-excel-outline", "Export to Excel");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, ExportToCsv), !ExportCheck || ExportingToCsv, "mdi-file-delimited-outline", "Export to Csv");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, ExportToPdf), !ExportCheck || ExportingToPdf, "mdi-file-pdf-box", "Export to Pdf");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, ChangeRelations), null, "mdi-account-key-outline", "Change Relation on selected companies");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, () => KAMSelectDialog.Show()), !SelectCheck, "mdi-account-key-outline", "Change KAM on selected companies");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, () => InfoTagSelectDialog.Show()), !SelectCheck, "mdi-tag-plus-outline", "Add InfoTag to selected companies");
            AddMenuButton(builder, EventCallback.Factory.Create<MouseEventArgs>(this, () => CampaignSelectDlg.Show()), !SelectCheck, "mdi-bullhorn-outline", "Add selected companies to campaign");

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // company grid
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "card-body");
            builder.AddAttribute(143, "style", "min-height:300px;");
            // Waiting for ColumnsLoaded means the grid is created with the custom field columns
            // already in place. Before that only the empty card body is rendered.
            if (ColumnsLoaded)
            {
                builder.OpenComponent<SfGrid<Company>>(144);
                builder.AddAttribute(145, "ID", "GridCompanyBrowse");
                builder.AddAttribute(146, "GridLines", GridLine.Default);
                builder.AddAttribute(147, "AllowReordering", true);
                builder.AddAttribute(148, "AllowResizing", true);
                builder.AddAttribute(149, "AllowPaging", true);
                builder.AddAttribute(150, "RowHeight", 30d);
                builder.AddAttribute(151, "ClipMode", ClipMode.EllipsisWithTooltip);
                // With EnablePersistence the grid keeps its state, such as page, sort and column
                // layout, between visits, keyed by the grid ID.
                builder.AddAttribute(152, "EnablePersistence", true);
                builder.AddAttribute(153, "ShowColumnChooser", true);
                builder.AddAttribute(154, "AllowSorting", true);
                // Filtering is allowed only in advanced mode. The filter settings below are added
                // under the same condition.
                builder.AddAttribute(155, "AllowFiltering", Advanced);
                builder.AddAttribute(156, "AllowExcelExport", true);
                builder.AddAttribute(157, "AllowPdfExport", true);
                builder.AddAttribute(158, "Query", GridQuery);
                builder.AddAttribute(159, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(160);
                    // The data manager sends OData V4 requests to the company endpoint. The
                    // parameters of GridQuery are added to each request, and the server uses them
                    // for the search criteria.
                    gridBuilder.AddAttribute(161, "Url", GetOdataAddress());
                    gridBuilder.AddAttribute(162, "Adaptor", Adaptors.ODataV4Adaptor);
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridPageSettings>(163);
                    gridBuilder.AddAttribute(164, "PageSize", 20);
                    gridBuilder.AddAttribute(165, "PageSizes", Utils.GetPageSizes());
                    gridBuilder.CloseComponent();

                    if (Advanced)
                    {
                        gridBuilder.OpenComponent<GridFilterSettings>(166);
                        gridBuilder.AddAttribute(167, "Type", Syncfusion.Blazor.Grids.FilterType.Excel);
                        gridBuilder.AddAttribute(168, "EnableCaseSensitivity", true);
                        gridBuilder.CloseComponent();
                    }

                    // Row selection and deselection both run SelectHandler. Record clicks
                    // navigate, DataBound restores the stored row, and the Excel cell event fills
                    // the custom field values.
                    gridBuilder.OpenComponent<GridEvents<Company>>(169);
                    gridBuilder.AddAttribute(170, "ExcelQueryCellInfoEvent", new Action<ExcelQueryCellInfoEventArgs<Company>>(ExcelQueryCellInfoHandler));
                    gridBuilder.AddAttribute(171, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<Company>>(this, SelectHandler));
                    gridBuilder.AddAttribute(172, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Company>>(this, SelectHandler));
                    gridBuilder.AddAttribute(173, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Company>>(this, RecordClickHandler));
                    gridBuilder.AddAttribute(174, "DataBound", EventCallback.Factory.Create<object>(this, OnDataBound));
                    gridBuilder.CloseComponent();

                    // contacts of the company as detail rows
                    gridBuilder.OpenComponent<GridTemplates>(175);
                    // Each expanded company row gets a nested contact grid with its own data
                    // manager and a query limited to that company's Id. Clicking one of its rows
                    // opens the contact view.
                    gridBuilder.AddAttribute(176, "DetailTemplate", (RenderFragment<object>)(context => detailBuilder =>
                    {
                        var company = context as Company;
                        detailBuilder.OpenComponent<SfGrid<Contact>>(177);
                        detailBuilder.AddAttribute(178, "Query", GetContactsQuery(company));
                        detailBuilder.AddAttribute(179, "AllowPaging", true);
                        detailBuilder.AddAttribute(180, "RowHeight", 24d);
                        detailBuilder.AddAttribute(181, "GridLines", GridLine.Both);
                        detailBuilder.AddAttribute(182, "ChildContent", (RenderFragment)(contactBuilder =>
                        {
                            contactBuilder.OpenComponent<GridPageSettings>(183);
                            contactBuilder.AddAttribute(184, "PageSize", 10);
                            contactBuilder.CloseComponent();

                            contactBuilder.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(185);
                            contactBuilder.AddAttribute(186, "Url", GetContactOdataAddress());
                            contactBuilder.AddAttribute(187, "Adaptor", Adaptors.ODataV4Adaptor);
                            contactBuilder.CloseComponent();

                            contactBuilder.OpenComponent<GridEvents<Contact>>(188);
                            contactBuilder.AddAttribute(189, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Contact>>(this, RecordContactClickHandler));
                            contactBuilder.CloseComponent();

                            contactBuilder.OpenComponent<GridColumns>(190);
                            contactBuilder.AddAttribute(191, "ChildContent", (RenderFragment)(columnsBuilder =>
                            {
                                columnsBuilder.OpenComponent<GridColumn>(192);
                                columnsBuilder.AddAttribute(193, "Field", "ID");
                                columnsBuilder.AddAttribute(194, "HeaderText", "ID");
                                columnsBuilder.AddAttribute(195, "Visible", false);
                                columnsBuilder.AddAttribute(196, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
                                columnsBuilder.AddAttribute(197, "Width", "110");
                                columnsBuilder.CloseComponent();

                                AddContactColumn(columnsBuilder, "FirstNames", "First Names", "150");
                                AddContactColumn(columnsBuilder, "LastNames", "Last Names", "150");
                                AddContactColumn(columnsBuilder, "Title", "Title", "100");
                                AddContactColumn(columnsBuilder, "SubDepartment", "Department", "100");
                                AddContactColumn(columnsBuilder, "PhoneMobile", "PhoneMobile", "100");
                                AddContactColumn(columnsBuilder, "PhoneDirect", "PhoneDirect", "100");
                                AddContactColumn(columnsBuilder, "Email1", "Mail", "150");
                            }));
                            contactBuilder.CloseComponent();
                        }));
                        detailBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    // Several rows can be selected, but only through the checkboxes. A click on
                    // the row body therefore reaches RecordClickHandler and navigates. Because the
                    // checkbox column shows only in advanced mode, the bulk actions need that
                    // mode.
                    gridBuilder.OpenComponent<GridSelectionSettings>(198);
                    gridBuilder.AddAttribute(199, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
                    gridBuilder.AddAttribute(200, "CheckboxOnly", true);
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<GridColumns>(201);
                    gridBuilder.AddAttribute(202, "ChildContent", (RenderFragment)(columnsBuilder =>
                    {
                        columnsBuilder.OpenComponent<GridColumn>(203);
                        columnsBuilder.AddAttribute(204, "Type", ColumnType.CheckBox);
                        columnsBuilder.AddAttribute(205, "Width", "50");
                        columnsBuilder.AddAttribute(206, "Visible", Advanced);
                        columnsBuilder.CloseComponent();

                        // The hidden Id column is the primary key that the grid uses to identify
                        // rows for selection. It does not appear in the column chooser.
                        columnsBuilder.OpenComponent<GridColumn>(207);
                        columnsBuilder.AddAttribute(208, "Field", "ID");
                        columnsBuilder.AddAttribute(209, "HeaderText", "ID");
                        columnsBuilder.AddAttribute(210, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                        columnsBuilder.AddAttribute(211, "ShowInColumnChooser", false);
                        columnsBuilder.AddAttribute(212, "Width", "20");
                        columnsBuilder.AddAttribute(213, "IsPrimaryKey", true);
                        columnsBuilder.AddAttribute(214, "Visible", false);
                        columnsBuilder.CloseComponent();

                        AddCompanyColumn(columnsBuilder, "Name", "Company", "150");
                        AddCompanyColumn(columnsBuilder, "Department", "Department", "150");
                        AddCompanyColumn(columnsBuilder, "Street", "Street", "150");
                        AddCompanyColumn(columnsBuilder, "City", "City", "80");
                        AddCompanyColumn(columnsBuilder, "CountryNavigation.CountryName", "Country", "80");
                        AddCompanyColumn(columnsBuilder, "Zip", "Zip", "80");
                        AddCompanyColumn(columnsBuilder, "Phone", "Phone", "80");
                        AddCompanyColumn(columnsBuilder, "VAT", "VAT", "80");
                        AddCompanyColumn(columnsBuilder, "FinanceKey", "Finance#", "80");
                        AddCompanyColumn(columnsBuilder, "CreatedOn", "CreatedOn", "110", format: "d");
                        AddCompanyColumn(columnsBuilder, "UpdatedOn", "UpdatedOn", "110", format: "d");
                        // The primary relation column is the one column that switches sorting off,
                        // through the allowSorting argument.
                        AddCompanyColumn(columnsBuilder, "RelationPrimNavigation.Name", "PrimRelation", "100", allowSorting: false);
                        AddCompanyColumn(columnsBuilder, "RelationSecNavigation.Name", "SecRelation", "100");
                        AddCompanyColumn(columnsBuilder, "KAMNavigation.FullName", "KAM", "120");

                        // custom fields of the company
                        if (CompanyCustomFields != null)
                        {
                            // One column is added per custom field, headed by the localized
                            // FieldName. Its template calls FindUdef for the row's company and
                            // shows the field whose UdefName matches. A page of 20 rows with 3
                            // custom fields therefore makes 60 FindUdef calls per render, and each
                            // call rebuilds CompanyCustomFieldsWithValues. A company with no
                            // record also starts one LoadNewUdefAsync on its first cell.
                            foreach (var customField in CompanyCustomFields)
                            {
                                columnsBuilder.OpenComponent<GridColumn>(215);
                                columnsBuilder.AddAttribute(216, "Field", customField.FieldName);
                                columnsBuilder.AddAttribute(217, "HeaderText", Loc[customField.FieldName].Value);
                                columnsBuilder.AddAttribute(218, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                                columnsBuilder.AddAttribute(219, "Width", "150");
                                columnsBuilder.AddAttribute(220, "AllowSorting", false);
                                columnsBuilder.AddAttribute(221, "AllowFiltering", true);
                                columnsBuilder.AddAttribute(222, "AutoFit", true);
                                columnsBuilder.AddAttribute(223, "Template", (RenderFragment<object>)(context => templateBuilder =>
                                {
                                    if (context is Company company)
                                    {
                                        FindUdef(company.ID);
                                        var field = CompanyCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == customField.FieldName);
                                        if (field != null)
                                        {
                                            templateBuilder.AddContent(224, GetValue(field));
                                        }
                                    }
                                }));
                                columnsBuilder.CloseComponent();
                            }
                        }
                    }));
                    gridBuilder.CloseComponent();
                }));
                // Stores the grid instance so the handlers, SetGridQuery and OnDataBound can call
                // it.
                builder.AddComponentReferenceCapture(225, value => Grid = (SfGrid<Company>)value);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // dialogs
            builder.OpenComponent<EmployeeSelectDlg>(226);
            builder.AddAttribute(227, "DialogTitle", Loc["Select KAM"].Value);
            builder.AddAttribute(228, "DataChanged", EventCallback.Factory.Create<Guid?>(this, UpdateCompaniesKAM));
            builder.AddComponentReferenceCapture(229, value => KAMSelectDialog = (EmployeeSelectDlg)value);
            builder.CloseComponent();

            builder.OpenComponent<RelationPick>(245);
            builder.AddAttribute(246, "DataChanged", EventCallback.Factory.Create<Guid?>(this, UpdateCompaniesRelation));
            builder.AddComponentReferenceCapture(247, value => RelationChangeDialog = (RelationPick)value);
            builder.CloseComponent();

            builder.OpenComponent<InfoPick>(230);
            builder.AddAttribute(231, "DataChanged", EventCallback.Factory.Create<InfoPickItem>(this, SelectInfoTag));
            builder.AddAttribute(232, "Entity", "Company");
            builder.AddAttribute(233, "IsSearchSelect", false);
            builder.AddComponentReferenceCapture(234, value => InfoTagSelectDialog = (InfoPick)value);
            builder.CloseComponent();

            builder.OpenComponent<CampaignSelectDlg>(235);
            builder.AddAttribute(236, "DialogTitle", Loc["Select Campaign"].Value);
            builder.AddAttribute(237, "DataChanged", EventCallback.Factory.Create<Guid?>(this, UpdateCampaignWithCompany));
            builder.AddComponentReferenceCapture(238, value => CampaignSelectDlg = (CampaignSelectDlg)value);
            builder.CloseComponent();

            // The editor receives the current InfoTag as a parameter on each render. Its
            // DataChanged starts AddInfoTag, which copies this template for the selected
            // companies.
            builder.OpenComponent<InfoTagEdit>(239);
            builder.AddAttribute(240, "EditOnly", true);
            builder.AddAttribute(241, "InfoTag", InfoTag);
            builder.AddAttribute(242, "DataChanged", EventCallback.Factory.Create(this, AddInfoTag));
            builder.AddComponentReferenceCapture(243, value => InfoTagEdit = (InfoTagEdit)value);
            builder.CloseComponent();

            builder.AddMarkupContent(244, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n    .e-grid .e-altrow {\n        background-color: #f3f6f4\n    }\n    .e-grid .e-rowcell.e-selectionbackground {\n        background-color: var(--primary-color) !important;\n    }\n    .btn-custom-size {\n        width: 50px;\n        height: 40px;\n        font-size: 20px;\n        display: inline-block;\n        vertical-align: middle;\n        text-align: center;\n        line-height: 40px;\n    }\n    .icon {\n        margin-right: 0.1rem\n    }\n</style>");
        }

        /// <summary>
        /// Adds one menu item with a localized label. A null disabled value leaves the Disabled
        /// attribute unset, so the button keeps its default enabled state. Any other value is
        /// passed on as it is.
        /// </summary>
        private void AddMenuButton(RenderTreeBuilder builder, EventCallback<MouseEventArgs> onClick, bool? disabled, string iconClass, string textKey)
        {
            builder.OpenElement(0, "li");
            builder.OpenComponent<SfButton>(1);
            builder.AddAttribute(2, "CssClass", "dropdown-item");
            builder.AddAttribute(3, "onclick", onClick);
            if (disabled.HasValue)
            {
                builder.AddAttribute(4, "Disabled", disabled.Value);
            }
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddMarkupContent(6, $"<i class=\"me-2 mdi {iconClass}\"></i>");
                buttonBuilder.AddContent(7, Loc[textKey].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds a left-aligned company column that can be filtered and autofitted. Format is set
        /// only when given; "d" shows the created and updated dates as short dates. AllowSorting is
        /// set only when it is false, so the other columns keep the grid's sorting.
        /// </summary>
        private void AddCompanyColumn(RenderTreeBuilder builder, string field, string headerKey, string width, string format = null, bool allowSorting = true)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", Loc[headerKey].Value);
            if (format != null)
            {
                builder.AddAttribute(3, "Format", format);
            }
            builder.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(5, "Width", width);
            if (!allowSorting)
            {
                builder.AddAttribute(6, "AllowSorting", false);
            }
            builder.AddAttribute(7, "AllowFiltering", true);
            builder.AddAttribute(8, "AutoFit", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds a plain left-aligned column to the contact detail grid, with a localized header and
        /// the given width.
        /// </summary>
        private void AddContactColumn(RenderTreeBuilder builder, string field, string headerKey, string width)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", Loc[headerKey].Value);
            builder.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(4, "Width", width);
            builder.CloseComponent();
        }

        #endregion
    }
}
