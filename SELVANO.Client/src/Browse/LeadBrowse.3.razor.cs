/*
 * Shows a searchable, paged grid of leads that an OData v4 endpoint serves, with a toolbar and a
 * row of search inputs above it. Every search input writes its field and then calls SetGridQuery.
 * SetGridQuery rebuilds the query parameters that the grid sends with each data request, and
 * stores the text and "mine" criteria in the shared AppData so they survive navigation. Clicking a
 * row records the row and its index in AppData.crmContext and opens the edit page. When the grid
 * next binds data, OnDataBound reselects that row. Grid only becomes usable after the first
 * render, when the reference capture assigns it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SELVANO.Client.Helpers;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Browse
{
    /// <summary>
    /// Only authenticated users in the "User" role can open this page, at the "/lead/browse" route.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/lead/browse")]
    public class LeadBrowse : ComponentBase
    {
        /// <summary>
        /// Supplies the localized labels, placeholders and column headers. A key that is looked up
        /// is read through .Value.
        /// </summary>
        [Inject] private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        /// <summary>
        /// Shared client state: saved search criteria, the page history, the cached lead sources
        /// and the crmContext that links this list to the edit page.
        /// </summary>
        [Inject] private AppData appData { get; set; }
        [Inject] private System.Net.Http.HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the first
        /// render finishes. Refresh, ClearCriteria, the export handlers and OnDataBound all depend
        /// on it.
        /// </summary>
        public SfGrid<Lead> Grid;
        /// <summary>
        /// Rebuilt as a new Query by each call to SetGridQuery and passed to the grid on the next
        /// render. Its parameters travel with every data request.
        /// </summary>
        public Query GridQuery;
        public string SearchText;
        public string SearchInfoText;
        public bool SearchMine;
        /// <summary>
        /// Bound to the "Show All Leads" checkbox. SetGridQuery sends it as a parameter only while
        /// it is false.
        /// </summary>
        public bool LeadStatus;
        /// <summary>
        /// Id of the lead source picked in the combo box, or null when none is picked. This value
        /// is not stored in AppData.
        /// </summary>
        public Guid? LeadSources;

        /// <summary>
        /// The path is appended by plain concatenation, so BaseAddress must end with '/'. The
        /// $expand option asks the service to include each lead's owner, which the
        /// "ownerNavigation.FullName" column reads.
        /// </summary>
        string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odleads?$expand=ownernavigation";
        }

        /// <summary>
        /// Saves the clicked lead and its row index before navigating, so the edit page can use the
        /// lead and OnDataBound can reselect the row when the user comes back.
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<Lead> args)
        {
            Guid adrid = args.RowData.id;
            appData.crmContext.selectedrowindex = args.RowIndex;
            appData.crmContext.Lead = args.RowData;
            navigationManager.NavigateTo("/lead/edit/" + adrid.ToString(), false);
        }

        /// <summary>
        /// Restores the saved criteria and builds GridQuery before the first render, so the grid's
        /// first request already carries them. LeadStatus and LeadSources are not restored and
        /// start at false and null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            SearchText = appData.LeadSearchText;
            SearchInfoText = appData.LeadSearchInfoText;
            SearchMine = appData.LeadSearchMine;
            SetGridQuery();
            // Clearing the history and then adding this URI makes this page the only history
            // entry.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            // Lead sources are fetched only while the cache is null, so at most one request is
            // made per AppData instance. The combo box may render before this await completes and
            // pick up the data on a later render.
            if (appData.LeadSourceCache == null)
                appData.LeadSourceCache = await Http.GetFromJsonAsync<LeadSource[]>("api/leadsource");
        }

        /// <summary>
        /// Runs after each data bind. If a lead was opened from this list, it selects the saved row
        /// index again. The selection uses the index, not the lead id.
        /// </summary>
        public async Task OnDataBound(object args)
        {
            if (appData.crmContext.Lead != null)
                await Grid.SelectRowAsync((int) appData.crmContext.selectedrowindex, null);
        }

        /// <summary>
        /// Ignores the event data and rebuilds the query from the current field values.
        /// </summary>
        public void SearchRelationChanged2(MultiSelectChangeEventArgs<Guid?> args)
        {
            SetGridQuery();
        }

        /// <summary>
        /// Runs when the lead source combo box value changes. The bound ValueChanged callback sets
        /// LeadSources, and this rebuild then puts it into the query.
        /// </summary>
        public void SearchRelationChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, LeadSource> args)
        {
            SetGridQuery();
        }

        public void OnStatusChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            SetGridQuery();
        }

        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        /// <summary>
        /// Both checkboxes write their field through CheckedChanged, and their ValueChange handlers
        /// then rebuild the query.
        /// </summary>
        public void OnSearchMineChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            SetGridQuery();
        }

        /// <summary>
        /// Adds a parameter only when its criterion is active. For example, if SearchText is "a b",
        /// SearchMine is true, LeadStatus is false and no source is picked, the query carries
        /// SearchText="a%20b", SearchMine=true and LeadStatus=false. Null and empty strings add
        /// nothing.
        /// </summary>
        void SetGridQuery()
        {
            Query q = new Query();
            // The text is escaped with Uri.EscapeDataString before it goes into the query.
            if (SearchText != null && SearchText != "")
                q = q.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            if (SearchInfoText != null && SearchInfoText != "")
                q = q.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));
            if (SearchMine)
                q = q.AddParams("SearchMine", SearchMine);
            // The "Show All Leads" flag is inverted here: while it is unchecked, LeadStatus=false
            // is sent, and checking the box removes the parameter.
            if (!LeadStatus)
                q = q.AddParams("LeadStatus", LeadStatus);
            if (LeadSources != null)
                q = q.AddParams("LeadSources", LeadSources);
            GridQuery = q;
            // Only the two search texts and SearchMine are saved back to AppData. These are
            // exactly the values that OnInitializedAsync restores.
            appData.LeadSearchText = SearchText;
            appData.LeadSearchInfoText = SearchInfoText;
            appData.LeadSearchMine = SearchMine;
        }

        public void Refresh()
        {
            Grid.Refresh();
        }

        /// <summary>
        /// Replaces the shared context with a new CrmContext so the edit page does not start from
        /// the lead that was last clicked.
        /// </summary>
        public void addLead()
        {
            appData.crmContext = new CrmContext();
            navigationManager.NavigateTo($"lead/edit/new", false);
        }

        /// <summary>
        /// Resets the text and "mine" criteria and clears the grid's column filters. LeadStatus and
        /// LeadSources keep their values.
        /// </summary>
        public void ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchMine = false;
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        /// <summary>
        /// Handles the page toolbar. The ids must match the ones passed to AddToolbarButton in
        /// BuildToolbar. Any other id, such as the disabled title item, is ignored.
        /// </summary>
        public void toolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh": Refresh(); break;
                case "add": addLead(); break;
                case "clearcriteria": ClearCriteria(); break;
            }
        }

        /// <summary>
        /// Handles the grid's own toolbar ids. Both exports write a header row, one as an .xlsx
        /// file and one as a .csv file.
        /// </summary>
        public void ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            if (args.Item.Id == "Grid_excelexport")
            {
                ExcelExportProperties ExportProperties = new ExcelExportProperties();
                ExportProperties.FileName = "Contacts.xlsx";
                ExportProperties.IncludeHeaderRow = true;

                this.Grid.ExportToExcelAsync(ExportProperties);
            }
            if (args.Item.Id == "Grid_csvexport")
            {
                ExcelExportProperties ExportProperties = new ExcelExportProperties();
                ExportProperties.FileName = "Contacts.csv";
                ExportProperties.IncludeHeaderRow = true;

                this.Grid.ExportToCsvAsync(ExportProperties);
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the Blazor diff can match frames across renders.
        /// The helper methods open regions, so their inner numbering starts again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildToolbar);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "main-padded");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row row-toppanel");
            // Each search box gets its current value, a setter for two-way binding and an
            // expression that identifies the bound field.
            AddSearchBox(builder, 6, Loc["ContactSearchString"].Value, SearchText, v => SearchText = v, () => SearchText);
            AddSearchBox(builder, 7, Loc["InfoTextSearchString"].Value, SearchInfoText, v => SearchInfoText = v, () => SearchInfoText);
            AddCheckBox(builder, 8, Loc["Mine"].Value, SearchMine, v => SearchMine = v, () => SearchMine, OnSearchMineChange);
            AddCheckBox(builder, 9, Loc["Show All Leads"].Value, LeadStatus, v => LeadStatus = v, () => LeadStatus, OnStatusChange);

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-lg-2 col-md-6 col-xl-2");
            builder.OpenComponent<SfComboBox<Guid?, LeadSource>>(12);
            builder.AddAttribute(13, "id", "leadsource");
            builder.AddAttribute(14, "PopupHeight", "230px");
            builder.AddAttribute(15, "Autofill", true);
            builder.AddAttribute(16, "Placeholder", Loc["LeadSource"].Value);
            // Reads the cache fetched in OnInitializedAsync. It can be null on the first render.
            builder.AddAttribute(17, "DataSource", (IEnumerable<LeadSource>)appData.LeadSourceCache);
            builder.AddAttribute(18, "Value", LeadSources);
            builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, v => LeadSources = v));
            builder.AddAttribute(20, "ValueExpression", (Expression<Func<Guid?>>)(() => LeadSources));
            // The combo box shows each source's "name" and stores its "id" as the Guid? value. Its
            // ValueChange event calls SearchRelationChanged.
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(combo =>
            {
                combo.OpenComponent<ComboBoxEvents<Guid?, LeadSource>>(0);
                combo.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, LeadSource>>(this, SearchRelationChanged));
                combo.CloseComponent();
                combo.OpenComponent<ComboBoxFieldSettings>(2);
                combo.AddAttribute(3, "Text", "name");
                combo.AddAttribute(4, "Value", "id");
                combo.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfGrid<Lead>>(22);
            builder.AddAttribute(23, "ID", "GridLeadBrowse");
            builder.AddAttribute(24, "AllowPaging", true);
            builder.AddAttribute(25, "RowHeight", 30d);
            builder.AddAttribute(26, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(27, "AllowSorting", true);
            builder.AddAttribute(28, "AllowFiltering", true);
            builder.AddAttribute(29, "AllowExcelExport", true);
            // Passing GridQuery here lets each rebuild made by SetGridQuery reach the grid when
            // the component re-renders after the event.
            builder.AddAttribute(30, "Query", GridQuery);
            builder.AddAttribute(31, "ChildContent", (RenderFragment)BuildGridContent);
            // The grid reference becomes available only after this render completes.
            builder.AddComponentReferenceCapture(32, r => Grid = (SfGrid<Lead>)r);
            builder.CloseComponent();
            builder.CloseElement();

            // Adds bottom padding below the search row.
            builder.AddMarkupContent(33, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n\n</style>");
        }

        /// <summary>
        /// Builds the title item, a separator and the add, clear-criteria and refresh buttons. The
        /// title item is disabled so it acts as a label.
        /// </summary>
        void BuildToolbar(RenderTreeBuilder toolbar)
        {
            toolbar.OpenComponent<ToolbarEvents>(0);
            toolbar.AddAttribute(1, "Clicked", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, toolbarClicked));
            toolbar.CloseComponent();
            toolbar.OpenComponent<ToolbarItems>(2);
            toolbar.AddAttribute(3, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<ToolbarItem>(0);
                items.AddAttribute(1, "Disabled", true);
                items.AddAttribute(2, "Text", Loc["Leads"].Value);
                items.AddAttribute(3, "CssClass", "e-txt-toolbar-title");
                items.AddAttribute(4, "TooltipText", "Search Companies");
                items.CloseComponent();
                items.OpenComponent<ToolbarItem>(5);
                items.AddAttribute(6, "Type", Syncfusion.Blazor.Navigations.ItemType.Separator);
                items.CloseComponent();
                AddToolbarButton(items, 7, "add", Loc["Add"].Value, "e-icons sf-icon-add", Loc["Add Contact"].Value);
                AddToolbarButton(items, 8, "clearcriteria", Loc["Clear criteria"].Value, "e-icons sf-icon-filter-remove", Loc["Clear criteria"].Value);
                AddToolbarButton(items, 9, "refresh", Loc["Refresh"].Value, "e-icons sf-icon-refresh", Loc["Refresh Data"].Value);
            }));
            toolbar.CloseComponent();
        }

        /// <summary>
        /// The region keeps each button's sequence numbers separate, so this helper can be called
        /// several times in the same parent.
        /// </summary>
        void AddToolbarButton(RenderTreeBuilder builder, int sequence, string id, string text, string icon, string tooltip)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddAttribute(1, "Text", text);
            builder.AddAttribute(2, "Id", id);
            builder.AddAttribute(3, "PrefixIcon", icon);
            builder.AddAttribute(4, "TooltipText", tooltip);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Each box writes its field through ValueChanged. Its OnChange event rebuilds the query
        /// from both text fields.
        /// </summary>
        void AddSearchBox(RenderTreeBuilder builder, int sequence, string placeholder, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-3 col-md-6 col-xl-2");
            builder.OpenComponent<SfTextBox>(2);
            builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, SearchTextChanged));
            builder.AddAttribute(4, "Placeholder", placeholder);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The caller supplies the ValueChange handler, so each checkbox can react to a change in
        /// its own way.
        /// </summary>
        void AddCheckBox(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression, Action<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>> onChange)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-2 col-md-6 col-xl-2");
            builder.OpenComponent<SfCheckBox<bool>>(2);
            builder.AddAttribute(3, "Label", label);
            builder.AddAttribute(4, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, onChange));
            builder.AddAttribute(5, "Checked", value);
            builder.AddAttribute(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(7, "CheckedExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Sets the default sort to newest first by "createdon", the OData data source, paging at
        /// 20 rows, case-sensitive filtering, the event hooks and the columns.
        /// </summary>
        void BuildGridContent(RenderTreeBuilder grid)
        {
            grid.OpenComponent<GridSortSettings>(0);
            grid.AddAttribute(1, "ChildContent", (RenderFragment)(sortSettings =>
            {
                sortSettings.OpenComponent<GridSortColumns>(0);
                sortSettings.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<GridSortColumn>(0);
                    sortColumns.AddAttribute(1, "Field", "createdon");
                    sortColumns.AddAttribute(2, "Direction", Syncfusion.Blazor.Grids.SortDirection.Descending);
                    sortColumns.CloseComponent();
                }));
                sortSettings.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<SfDataManager>(2);
            grid.AddAttribute(3, "Url", GetOdataAddress());
            grid.AddAttribute(4, "Adaptor", Adaptors.ODataV4Adaptor);
            grid.CloseComponent();

            grid.OpenComponent<GridPageSettings>(5);
            grid.AddAttribute(6, "PageSize", 20);
            grid.AddAttribute(7, "PageSizes", (object)Utils.GetPageSizes());
            grid.CloseComponent();

            grid.OpenComponent<GridFilterSettings>(8);
            grid.AddAttribute(9, "EnableCaseSensitivity", true);
            grid.CloseComponent();

            grid.OpenComponent<GridEvents<Lead>>(10);
            grid.AddAttribute(11, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
            grid.AddAttribute(12, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Lead>>(this, RecordClickHandler));
            // The explicit Func<object, Task> selects the async overload of the callback factory,
            // so the selection in OnDataBound is awaited.
            grid.AddAttribute(13, "DataBound", EventCallback.Factory.Create<object>(this, new Func<object, Task>(OnDataBound)));
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(14);
            grid.AddAttribute(15, "ChildContent", (RenderFragment)(columns =>
            {
                // The hidden id column is the primary key the grid uses to identify rows.
                columns.OpenComponent<GridColumn>(0);
                columns.AddAttribute(1, "Field", "id");
                columns.AddAttribute(2, "HeaderText", "ID");
                columns.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                columns.AddAttribute(4, "Width", "20");
                columns.AddAttribute(5, "IsPrimaryKey", true);
                columns.AddAttribute(6, "Visible", false);
                columns.CloseComponent();
                AddColumn(columns, 7, "contactname", Loc["Contact Name"].Value, "150");
                AddColumn(columns, 8, "contacttitle", Loc["Contact Title"].Value, "150");
                AddColumn(columns, 9, "contactmail", Loc["E-mail"].Value, "150");
                AddColumn(columns, 10, "contactphone", Loc["Phone"].Value, "100");
                AddColumn(columns, 11, "companyname", Loc["Company Name"].Value, "100");
                AddColumn(columns, 12, "companyzip", Loc["Company Zip"].Value, "100");
                AddColumn(columns, 13, "companycity", Loc["Company City"].Value, "100");
                AddColumn(columns, 14, "companyvat", Loc["Company CVR"].Value, "150");
                AddColumn(columns, 15, "createdon", Loc["Created"].Value, "150");
                AddColumn(columns, 16, "ownerNavigation.FullName", Loc["Owner"].Value, "150");
                AddColumn(columns, 17, "closed", Loc["Status"].Value, "80", Syncfusion.Blazor.Grids.TextAlign.Center, true);
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// Each column uses a "Contains" filter. Sequence 2 is emitted only for checkbox columns.
        /// Skipping a number is allowed, because sequence numbers only need to increase.
        /// </summary>
        void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width, Syncfusion.Blazor.Grids.TextAlign textAlign = Syncfusion.Blazor.Grids.TextAlign.Left, bool displayAsCheckBox = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            if (displayAsCheckBox)
                builder.AddAttribute(2, "DisplayAsCheckBox", true);
            builder.AddAttribute(3, "HeaderText", headerText);
            builder.AddAttribute(4, "TextAlign", textAlign);
            builder.AddAttribute(5, "Width", width);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
