/*
 * Renders a company picker: a text input with a drop-down button that opens a Bootstrap-style
 * modal with two tabs. The first tab is a paged, sortable, filterable grid of companies loaded
 * over OData. The second tab lists recent picks from appData.HistoryCache. Clicking a row records
 * the pick with appData.AddToHistory, shows its name in the input, raises CompanyIdChanged for
 * two-way binding and closes the modal. The shown name lives in DisplayCompanyName, which is
 * seeded from CompanyName and looked up over HTTP when CompanyId changes after initialization. The
 * modal is shown and hidden by switching ModalDisplay and ModalClass in two timed steps, so the
 * CSS fade can run.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using SELVANO.Shared.Models;

using Syncfusion.Blazor.Kanban;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Dropdowns;

using System.Net;
using System;
using Syncfusion.Blazor.Calendars;
using static System.Net.WebRequestMethods;
using Flurl;
using Syncfusion.Blazor.Data;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Inputs;
using SetTimeout = System.Timers;
using JS = Microsoft.JSInterop;
using Newtonsoft.Json;


namespace SELVANO.Client.Pages.Selectors
{
    public class SupplierPick : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }        
        [Inject] private HttpClient Http { get; set; }
        [Inject] private AppData appData { get; set; }

        SfTextBox compPick;
        SfDialog PickDlg;
        public Boolean ShowPickDialog = false;
        /// <summary>
        /// Set by the component reference capture in BuildRenderTree, so it stays null until the
        /// modal markup has rendered once.
        /// </summary>
        SfGrid<Company>? GridCompanyPick;
        /// <summary>
        /// Captured during rendering. RecordRecentClickHandler calls Refresh on it after a history
        /// change.
        /// </summary>
        SfGrid<History>? GridRecentPick;

        /// <summary>
        /// Used as the Value of the recent grid's Entity equality filter. The click handlers pass
        /// the same literal "company" as the first argument to AddToHistory.
        /// </summary>
        string companyString = "company";
        /// <summary>
        /// Starts false and is set to true only when the user types or clicks the drop-down button.
        /// The companies grid adds its SfDataManager only while this is true, so no OData request
        /// is made before the picker is first opened.
        /// </summary>
        private bool IsInitialRender;

        /// <summary>
        /// Appended as the CSS display value in the modal's style attribute. "none" keeps the modal
        /// out of the layout.
        /// </summary>
        string ModalDisplay = "none";
        /// <summary>
        /// Inserted between "modal" and "fade" in the modal's class list. "show" makes it visible
        /// with the fade transition.
        /// </summary>
        string ModalClass = "";
        /// <summary>
        /// Chooses which tab pane gets "show active". The tab buttons built by AddTab set it to
        /// "company" or "recent".
        /// </summary>
        string SelectedTab = "company";

        Dictionary<string, object> btnAttributes = new Dictionary<string, object>()
{
    {"type","button"},
    {"style","margin-left: -4px; width: 31px; height:32px; padding-left:8px" },
};
        /// <summary>
        /// Only read in OnInitialized, as the text shown before any selection or lookup.
        /// </summary>
        [Parameter]
        public string? CompanyName { get; set; }

        /// <summary>
        /// Rendered as the floating label beside the input.
        /// </summary>
        [Parameter]
        public string? LabelName { get; set; }

        /// <summary>
        /// Text shown in the input. It is changed by selections, by clearing, by GetCompanyName and
        /// by SetDisplayName, and never by typing.
        /// </summary>
        string DisplayCompanyName;

        /// <summary>
        /// Stays false while the framework assigns parameters before OnInitialized, so an initial
        /// CompanyId causes no lookup and CompanyName is shown instead.
        /// </summary>
        bool IsInitialized = false;
        Guid? companyId;
        /// <summary>
        /// Two-way bindable together with CompanyIdChanged. The setter compares against the stored
        /// value before overwriting it. After initialization, only a real change calls
        /// GetCompanyName, which updates the shown name when its request finishes. If the parent
        /// passes the same Guid again, refresh is false and no request is made.
        /// </summary>
        [Parameter]
        public Guid? CompanyId
        {
            get => companyId;
            set
            {
                var refresh = companyId != value;
                companyId = value;
                if (IsInitialized && refresh)
                    GetCompanyName(companyId);

            }
        }
        /// <summary>
        /// Raised with the chosen ID when a row is clicked, and with null when the text is emptied
        /// or Clear is pressed.
        /// </summary>
        [Parameter]
        public EventCallback<Guid?> CompanyIdChanged { get; set; }


        /// <summary>
        /// Fetches the company from /api/companies/ with the Guid in upper-case text and shows its
        /// Name. A null id just blanks the name. StateHasChanged is called explicitly because this
        /// runs from the property setter, outside any event handler.
        /// </summary>
        protected async Task GetCompanyName(Guid? id)
        {
            if (id != null)
            {
                var data = await Http.GetFromJsonAsync<Company>("/api/companies/" + id.Value.ToString().ToUpper());
                DisplayCompanyName = data.Name;
                StateHasChanged();
            }
            else
            {
                DisplayCompanyName = "";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Copies CompanyName into the display first, then opens the CompanyId setter to lookups by
        /// setting IsInitialized.
        /// </summary>
        protected override void OnInitialized()
        {
            IsInitialized = false;
            DisplayCompanyName = CompanyName;
            IsInitialized = true;
        }


        /// <summary>
        /// Runs on every keystroke. Emptying the box clears the bound ID and the shown name. Any
        /// other text opens the modal, and the typed text itself is not passed to either grid.
        /// </summary>
        async Task OnInput(ChangeEventArgs args)
        {
            if (args.Value.ToString() == "")
            {
                await CompanyIdChanged.InvokeAsync(null);
                DisplayCompanyName = "";
            }
            else
            {
                // Must be true before the modal opens, so the companies grid renders with its data
                // manager on the next render.
                IsInitialRender = true;
                await OpenModal();
            }
        }

        /// <summary>
        /// Two-step open. When called from an event handler, Blazor renders at the first await, so
        /// the modal is first displayed without "show". After 100 ms "show" is added, which lets
        /// the fade-in transition run from a visible element.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);

            ModalClass = "show";
            StateHasChanged();
        }
        /// <summary>
        /// Reverse of OpenModal. Removing "show" starts the fade-out, and the 250 ms wait lets it
        /// finish before display is set to none.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";

            StateHasChanged();
        }
        private async Task onButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            IsInitialRender = true;
            await OpenModal();
        }
        /// <summary>
        /// Clears the binding and the shown name, then closes the modal. This is the handler for
        /// the Clear button in both tab panes.
        /// </summary>
        private async Task onClearButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            await CompanyIdChanged.InvokeAsync(null);
            DisplayCompanyName = "";
            await CloseModal();
        }
        private async Task onCloseButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            await CloseModal();
        }
        /// <summary>
        /// Stores Name plus " " plus Department as the history text, but shows only Name in the
        /// input. For example, Name "North" with Department "Sales" stores "North Sales" and shows
        /// "North".
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Company> args)
        {
            appData.AddToHistory("company", args.RowData.ID, args.RowData.Name + " " + args.RowData.Department);

            DisplayCompanyName = args.RowData.Name;
            await CompanyIdChanged.InvokeAsync(args.RowData.ID);

            await CloseModal();

        }

        /// <summary>
        /// Records the chosen recent entry through AddToHistory again, then shows its stored text.
        /// This can include the department, unlike a pick from the companies tab. The recent grid
        /// is refreshed so it redraws from appData.HistoryCache after the history change, before
        /// the modal closes.
        /// </summary>
        public async Task RecordRecentClickHandler(RecordClickEventArgs<History> args)
        {
            appData.AddToHistory("company", args.RowData.TargetID, args.RowData.TargetText);


            await CompanyIdChanged.InvokeAsync(args.RowData.TargetID);
            DisplayCompanyName = args.RowData.TargetText;            
            await GridRecentPick.Refresh();

            await CloseModal();
        }

        /// <summary>
        /// Closes the modal when an overlay click event is delivered.
        /// </summary>
        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await CloseModal();
        }
        /// <summary>
        /// Joins the client's base address with "odata/" and the path, adding no separator. The
        /// base address therefore has to end with "/" for the URL to be well formed.
        /// </summary>
        private string GetOdataAddress(string path)
        {
            return Http.BaseAddress.AbsoluteUri + "odata/" + path;
        }
        /// <summary>
        /// Lets a parent set the shown text directly, without changing CompanyId and without an
        /// HTTP lookup.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayCompanyName = name;
        }

        /// <summary>
        /// The render tree is built by hand. Each sequence number is a fixed literal that must stay
        /// the same across renders so Blazor's diffing matches frames. The helper methods open
        /// regions, so their inner numbering restarts at 0 without clashing with the numbers here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Removes the grid's focus box-shadow and rounds the hovered pager numbers for the
            // grids inside this component.
            builder.AddMarkupContent(0, "<style>\n    .e-grid .e-focused:not(.e-menu-item):not(.e-editedbatchcell) {\n        box-shadow: none;\n    }\n\n    .e-pager .e-spacing.e-numericitem:not(.e-active):not(.e-np):not(.e-pp):hover {\n        border-radius: 50%;\n    }\n</style>\n");
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(1);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\n");

            // Input field with the drop-down button
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "id", "companyField");
            builder.AddAttribute(5, "class", "pick-input");
            builder.AddAttribute(6, "style", "width: 100%;");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "form-floating form-floating-outline");
            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "id", "companynameid");
            builder.AddAttribute(11, "type", "text");
            // The value is bound one way. Typing does not write DisplayCompanyName; it only
            // reaches OnInput.
            builder.AddAttribute(12, "value", DisplayCompanyName);
            // Joins two localized strings, for example the "Select" and "Company" entries, into a
            // single placeholder.
            builder.AddAttribute(13, "placeholder", Loc["Select"].Value + " " + Loc["Company"].Value);
            builder.AddAttribute(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(15, "class", "form-control");
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n");
            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "control-label control-label-narrow");
            builder.AddContent(19, LabelName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n");
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "type", "button");
            builder.AddAttribute(23, "class", "btn btn-arrow");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(25, "style", "width:31px;");
            builder.AddMarkupContent(26, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n");

            // Selection dialog
            builder.OpenElement(28, "div");
            // With ModalClass empty the result is "modal  fade", and with "show" it is "modal show
            // fade".
            builder.AddAttribute(29, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(30, "id", "addNewCCModal");
            builder.AddAttribute(31, "tabindex", "-1");
            builder.AddAttribute(32, "aria-hidden", "true");
            builder.AddAttribute(33, "style", "--bs-modal-width:1000px;height:auto;display:" + ModalDisplay);
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "modal-content p-3 p-md-4");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "modal-body p-md-0");
            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "type", "button");
            builder.AddAttribute(42, "class", "btn-close");
            // The close icon calls CloseModal directly, with no change to the binding.
            builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(44, "aria-label", "Close");
            builder.CloseElement();
            builder.AddMarkupContent(45, "\n");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "mb-4");
            builder.OpenElement(48, "h3");
            builder.AddAttribute(49, "class", "mb-2 pb-1");
            builder.AddContent(50, Loc["SelectCompany"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(51, "\n");

            // Tabs
            builder.OpenElement(52, "ul");
            builder.AddAttribute(53, "class", "nav nav-tabs");
            builder.AddAttribute(54, "id", "modalTabs");
            builder.AddAttribute(55, "role", "tablist");
            // Each tab's CSS class and aria-selected value are fixed literals. Which pane is
            // visible follows SelectedTab, which the tab's click handler sets.
            AddTab(builder, 56, "company", "nav-link active w-100", "Companies", "true");
            builder.AddMarkupContent(57, "\n");
            AddTab(builder, 58, "recent", "nav-link w-100", "Recent", "false");
            builder.CloseElement();
            builder.AddMarkupContent(59, "\n");

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "m-0 tab-content");
            builder.AddAttribute(62, "id", "modalTabContent");

            // Companies tab
            builder.OpenElement(63, "div");
            // The companies pane is visible when SelectedTab is "company", and otherwise carries
            // only "fade".
            builder.AddAttribute(64, "class", "tab-pane " + (SelectedTab == "company" ? "show active" : "fade"));
            builder.AddAttribute(65, "id", "company-tab-pane");
            builder.AddAttribute(66, "role", "tabpanel");
            builder.AddAttribute(67, "aria-labelledby", "company-tab");
            builder.AddAttribute(68, "tabindex", "0");
            builder.OpenComponent<SfGrid<Company>>(69);
            builder.AddAttribute(70, "ID", "GridCompanyPick");
            builder.AddAttribute(71, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(72, "AllowResizing", true);
            builder.AddAttribute(73, "AllowPaging", true);
            builder.AddAttribute(74, "AllowSorting", true);
            builder.AddAttribute(75, "AllowFiltering", true);
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(grid =>
            {
                // Before the picker is first opened, the grid renders without a data manager and
                // so without data.
                if (IsInitialRender)
                {
                    grid.OpenComponent<SfDataManager>(0);
                    // The $expand brings in the related records that the Country, PrimRelation,
                    // SecRelation and KAM columns read through their navigation paths.
                    grid.AddAttribute(1, "Url", GetOdataAddress("odcompanies?$expand=relationprimnavigation,relationsecnavigation,countrynavigation,kamnavigation"));
                    grid.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }
                grid.OpenComponent<GridPageSettings>(3);
                // The grid shows 10 companies per page, which the OData adaptor requests from the
                // server.
                grid.AddAttribute(4, "PageSize", 10);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<Company>>(5);
                grid.AddAttribute(6, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Company>>(this, RecordClickHandler));
                grid.CloseComponent();
                // The initial sort is by Name, ascending.
                AddSortSettings(grid, 7, "Name", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                grid.OpenComponent<GridFilterSettings>(8);
                // Filter-bar values are applied when Enter is pressed, not as the user types.
                grid.AddAttribute(9, "Mode", Syncfusion.Blazor.Grids.FilterBarMode.OnEnter);
                grid.AddAttribute(10, "ImmediateModeDelay", 300);
                grid.AddAttribute(11, "EnableCaseSensitivity", true);
                grid.AddAttribute(12, "ChildContent", (RenderFragment)(filter =>
                {
                    filter.OpenComponent<GridFilterColumns>(0);
                    filter.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(13);
                grid.AddAttribute(14, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Field", "ID");
                    columns.AddAttribute(2, "HeaderText", "ID");
                    columns.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(4, "Width", "20");
                    // The hidden primary-key column identifies rows. RecordClickHandler reads
                    // RowData.ID from the clicked row.
                    columns.AddAttribute(5, "IsPrimaryKey", true);
                    columns.AddAttribute(6, "Visible", false);
                    columns.CloseComponent();
                    // Each of these columns filters with a "contains" match; see AddFilterColumn.
                    AddFilterColumn(columns, 7, "Name", Loc["Company"].Value, "150");
                    AddFilterColumn(columns, 8, "Department", Loc["Department"].Value, "150");
                    AddFilterColumn(columns, 9, "Street", Loc["Street"].Value, "150");
                    AddFilterColumn(columns, 10, "Zip", Loc["Zip"].Value, "80");
                    AddFilterColumn(columns, 11, "City", Loc["City"].Value, "80");
                    AddFilterColumn(columns, 12, "CountryNavigation.CountryName", Loc["Country"].Value, "80");
                    AddFilterColumn(columns, 13, "RelationPrimNavigation.name", Loc["PrimRelation"].Value, "100");
                    AddFilterColumn(columns, 14, "RelationSecNavigation.name", Loc["SecRelation"].Value, "100");
                    AddFilterColumn(columns, 15, "KAMNavigation.FullName", Loc["KAM"].Value, "120");
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered grid instance in GridCompanyPick.
            builder.AddComponentReferenceCapture(77, value => GridCompanyPick = (SfGrid<Company>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(78, "\n");
            // Each pane renders its own Clear and Close buttons.
            AddDialogButtons(builder, 79);
            builder.CloseElement();
            builder.AddMarkupContent(80, "\n");

            // Recent tab
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "tab-pane " + (SelectedTab == "recent" ? "show active" : "fade"));
            builder.AddAttribute(83, "id", "recent-tab-pane");
            builder.AddAttribute(84, "role", "tabpanel");
            builder.AddAttribute(85, "aria-labelledby", "recent-tab");
            builder.AddAttribute(86, "tabindex", "0");
            builder.OpenComponent<SfGrid<History>>(87);
            builder.AddAttribute(88, "ID", "GridRecentPick");
            builder.AddAttribute(89, "AllowFiltering", true);
            builder.AddAttribute(90, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(91, "AllowResizing", true);
            // Local data bound straight to appData.HistoryCache, so this grid makes no server
            // call.
            builder.AddAttribute(92, "DataSource", (IEnumerable<History>)appData.HistoryCache);
            builder.AddAttribute(93, "AllowSorting", true);
            builder.AddAttribute(94, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<History>>(0);
                grid.AddAttribute(1, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<History>>(this, RecordRecentClickHandler));
                grid.CloseComponent();
                // Sorts by Time, descending, so the newest entries come first.
                AddSortSettings(grid, 2, "Time", Syncfusion.Blazor.Grids.SortDirection.Descending);
                grid.OpenComponent<GridFilterSettings>(3);
                grid.AddAttribute(4, "EnableCaseSensitivity", true);
                grid.AddAttribute(5, "ChildContent", (RenderFragment)(filter =>
                {
                    filter.OpenComponent<GridFilterColumns>(0);
                    filter.AddAttribute(1, "ChildContent", (RenderFragment)(filterColumns =>
                    {
                        filterColumns.OpenComponent<GridFilterColumn>(0);
                        filterColumns.AddAttribute(1, "Field", "Entity");
                        filterColumns.AddAttribute(2, "Operator", Syncfusion.Blazor.Operator.Equal);
                        filterColumns.AddAttribute(3, "Predicate", "and");
                        // Shows only history rows whose Entity equals companyString.
                        filterColumns.AddAttribute(4, "Value", (object)companyString);
                        filterColumns.CloseComponent();
                    }));
                    filter.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(6);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(columns =>
                {
                    // Only TargetText is visible. Entity, Time and TargetID are hidden columns,
                    // but they can still be used for sorting and filtering.
                    AddColumn(columns, 0, "Entity", "Type", "20", false);
                    AddColumn(columns, 1, "TargetText", Loc["Company"].Value, "150", true);
                    AddColumn(columns, 2, "Time", Loc["Time"].Value, "150", false);
                    AddColumn(columns, 3, "TargetID", "TargetID", "150", false);
                }));
                grid.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(95, value => GridRecentPick = (SfGrid<History>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(96, "\n");
            AddDialogButtons(builder, 97);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one tab button inside a region. The tab key produces the ids: "recent" gives the
        /// button id "recent-tab" and the target "#recent-tab-pane", which match the pane id and
        /// aria-labelledby set in BuildRenderTree.
        /// </summary>
        private void AddTab(RenderTreeBuilder builder, int sequence, string tab, string cssClass, string labelKey, string selected)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item");
            builder.AddAttribute(2, "role", "presentation");
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", cssClass);
            builder.AddAttribute(5, "id", tab + "-tab");
            // The lambda captures this call's tab key, so each button sets SelectedTab to its own
            // tab.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SelectedTab = tab));
            builder.AddAttribute(7, "data-bs-toggle", "tab");
            builder.AddAttribute(8, "data-bs-target", "#" + tab + "-tab-pane");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "role", "tab");
            builder.AddAttribute(11, "aria-controls", tab + "-tab-pane");
            builder.AddAttribute(12, "aria-selected", selected);
            builder.OpenElement(13, "span");
            builder.AddContent(14, Loc[labelKey].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a single-column GridSortSettings in a region, so each grid can set its initial
        /// sort field and direction at one outer sequence number.
        /// </summary>
        private void AddSortSettings(RenderTreeBuilder builder, int sequence, string field, Syncfusion.Blazor.Grids.SortDirection direction)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridSortSettings>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(sort =>
            {
                sort.OpenComponent<GridSortColumns>(0);
                sort.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<GridSortColumn>(0);
                    sortColumns.AddAttribute(1, "Field", field);
                    sortColumns.AddAttribute(2, "Direction", direction);
                    sortColumns.CloseComponent();
                }));
                sort.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a left-aligned, filterable grid column whose filter uses the Contains operator, so
        /// a partial text matches anywhere in the field.
        /// </summary>
        private void AddFilterColumn(RenderTreeBuilder builder, int sequence, string field, string header, string width)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", header);
            builder.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(4, "Width", width);
            builder.AddAttribute(5, "AllowFiltering", true);
            builder.AddAttribute(6, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a left-aligned grid column. The Visible attribute is emitted only when it is false,
        /// so visible columns keep the grid's default.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string header, string width, bool visible)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", header);
            builder.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(4, "Width", width);
            if (!visible)
                builder.AddAttribute(5, "Visible", false);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the Clear and Close buttons inside a region, so the helper can be called once
        /// per tab pane with different outer sequence numbers.
        /// </summary>
        private void AddDialogButtons(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-end");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-outline-secondary me-2 mt-2");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(6, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(7, Loc["Clear"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(13, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
