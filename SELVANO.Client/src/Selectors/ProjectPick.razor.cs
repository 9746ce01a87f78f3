/*
 * Shows a text box with a drop-down button that opens a modal for picking one project, and reports
 * the chosen project's ID to the parent through ProjectIdChanged. Typing in the box or clicking
 * the button sets IsInitialRender, which lets the Projects grid attach its OData data manager, and
 * then fades the modal in. The Projects tab is a paged, sorted, filterable server-side grid. The
 * Recent tab lists appData.HistoryCache, filtered to project entries. Picking a row from either
 * tab records it through appData.AddToHistory, updates DisplayProjectName, raises ProjectIdChanged
 * and fades the modal out; Clear raises null instead.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// Hand-written component: the markup comes from BuildRenderTree below rather than from a
    /// .razor template, so changes to the layout go there.
    /// </summary>
    public class ProjectPick : ComponentBase
    {
        [Parameter]
        public string? LabelName { get; set; }

        [Parameter]
        public string? ProjectName { get; set; }

        [Parameter]
        public Guid? ProjectId { get; set; }

        [Parameter]
        public EventCallback<Guid?> ProjectIdChanged { get; set; }

        [Inject] private IStringLocalizer<GlobalRes>? Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Shared application state. Its AddToHistory method records picks, and its HistoryCache
        /// property is the Recent grid's data source.
        /// </summary>
        [Inject] private AppData appData { get; set; }

        private SfTextBox? projPick;
        private SfDialog? PickDlg;
        public bool ShowPickDialog = false;
        /// <summary>
        /// Set by the reference capture in BuildRenderTree after the grid first renders. It stays
        /// null until then, so OnClosedValueChange relies on the grid having rendered.
        /// </summary>
        private SfGrid<Project>? GridProjectPick = null;
        /// <summary>
        /// Captured the same way as GridProjectPick and refreshed after a recent pick so the list
        /// re-reads HistoryCache.
        /// </summary>
        private SfGrid<History>? GridRecentPick = null;

        /// <summary>
        /// Value of the Recent grid's initial Entity filter, so only history rows recorded with
        /// entity "project" are listed. It must match the first argument given to AddToHistory in
        /// the click handlers.
        /// </summary>
        string projectString = "project";
        /// <summary>
        /// Starts false so the Projects grid renders without an SfDataManager and makes no OData
        /// request until the user first asks for the picker. Once set to true, nothing here clears
        /// it, so later renders keep the data manager attached.
        /// </summary>
        private bool IsInitialRender = false;
        /// <summary>
        /// Inserted into the modal's inline style as "display:" + ModalDisplay. "none" hides the
        /// modal, and OpenModal/CloseModal switch it to "block;" or "none;".
        /// </summary>
        string ModalDisplay = "none";
        /// <summary>
        /// Inserted into the modal's class list. Empty gives "modal  fade", and "show" gives "modal
        /// show fade", which triggers the CSS fade.
        /// </summary>
        string ModalClass = "";
        /// <summary>
        /// Either "project" or "recent". Set by the tab header clicks and read when building each
        /// tab pane's class, so the Blazor-rendered active pane matches the header the user
        /// clicked.
        /// </summary>
        string SelectedTab = "project";
        private Dictionary<string, object> btnAttributes = new Dictionary<string, object>()
        {{ "type", "button" },{"style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" }};
        /// <summary>
        /// Two-phase fade-in. First the modal is made displayed with no "show" class. After 100 ms
        /// "show" is added, so the opacity transition runs on an element that is already visible.
        /// When this runs inside a UI event handler, Blazor re-renders as the handler yields at the
        /// delay, which is what puts the intermediate display:block state on screen.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// Reverse of OpenModal. "show" is removed first so the fade-out plays, then after 250 ms
        /// the element is set to display:none. If the order were swapped, the modal would vanish
        /// instantly with no transition.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }
        /// <summary>
        /// Text shown in the input. It is kept apart from ProjectName because it changes on
        /// selection, clearing and SetDisplayName.
        /// </summary>
        private string? DisplayProjectName;

        /// <summary>
        /// ProjectName is copied only once, at first initialization. Later changes to that
        /// parameter do not update the box; SetDisplayName is the way to change the text
        /// afterwards.
        /// </summary>
        protected override void OnInitialized()
        {
            DisplayProjectName = ProjectName;
        }

        /// <summary>
        /// Runs on each keystroke. Emptying the box, for example by deleting the last character,
        /// clears the selection: the parent receives null and the displayed name becomes "". Any
        /// non-empty text opens the picker instead; the typed text is not passed on to the grid.
        /// </summary>
        private async Task OnInput(ChangeEventArgs args)
        {
            if (args.Value.ToString() == "")
            {
                await ProjectIdChanged.InvokeAsync(null);
                DisplayProjectName = "";
            }
            else
            {
                // Must be set before OpenModal so the render it triggers includes the
                // SfDataManager and the grid loads its first page.
                IsInitialRender = true;
                await OpenModal();
            }
        }
        /// <summary>
        /// Drop-down arrow handler. It enables data loading and opens the modal, like typing
        /// non-empty text does.
        /// </summary>
        private async Task onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            await OpenModal();
        }

        /// <summary>
        /// Shared by the Clear buttons of both tabs. It tells the parent there is no project
        /// (null), empties the input, then fades the modal out.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await ProjectIdChanged.InvokeAsync(null);
            DisplayProjectName = "";
            await CloseModal();
        }
        private async Task onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
        }

        /// <summary>
        /// Projects-grid row click. The pick is recorded in history under "project" first, so it
        /// will appear in the Recent tab. Then the box shows the project's Name, the parent gets
        /// its ID, and the modal closes. For example, clicking a row named "Alpha" leaves "Alpha"
        /// in the input and sends that row's ID.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Project> args)
        {
            appData.AddToHistory("project", args.RowData.ID, args.RowData.Name);
            DisplayProjectName = args.RowData.Name;
            await ProjectIdChanged.InvokeAsync(args.RowData.ID);
            await CloseModal();
        }
        /// <summary>
        /// Recent-grid row click. It re-records the same target through AddToHistory, sends its
        /// TargetID to the parent and shows its TargetText.
        /// </summary>
        public async Task RecordRecentClickHandler(RecordClickEventArgs<History> args)
        {
            appData.AddToHistory("project", args.RowData.TargetID, args.RowData.TargetText);
            await ProjectIdChanged.InvokeAsync(args.RowData.TargetID);
            DisplayProjectName = args.RowData.TargetText;
            // Refresh makes the Recent grid re-read appData.HistoryCache, so whatever AddToHistory
            // changed shows the next time the tab is opened. The grid is sorted by Time
            // descending.
            await GridRecentPick.Refresh();
            await CloseModal();

        }

        /// <summary>
        /// Closes the modal with the same fade as the Close button when an overlay click event is
        /// delivered.
        /// </summary>
        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await CloseModal();
        }
        string GetOdataAddress(string path)
        {
            return Http.BaseAddress.AbsoluteUri + "odata/" + path;
        }

        /// <summary>
        /// Lets a parent holding a component reference change the text in the box without raising
        /// ProjectIdChanged. For example, it can show the name of a project it loaded itself.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayProjectName = name;
        }

        /// <summary>
        /// Handles the tri-state checkbox in the Closed column's filter bar. Checked or unchecked
        /// filters the grid to Closed equal to true or false. The indeterminate state (null)
        /// removes the Closed filter, so open and closed projects both show.
        /// </summary>
        private async Task OnClosedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (args.Checked is not null)
            {
                // The trailing nulls leave the remaining optional filter arguments (predicate,
                // case and accent options and so on) at the grid's defaults.
                await GridProjectPick.FilterByColumnAsync("Closed", "equal", args.Checked, null, null, null, null, null, null);
            }
            else
            {
                await GridProjectPick.ClearFilteringAsync("Closed");
            }


        }

        /// <summary>
        /// Sequence numbers passed to the builder must stay unique constant literals in source
        /// order, because Blazor's diff matches frames by them. New elements need new numbers, and
        /// existing numbers must not be renumbered by calculation.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");

            // input field with drop-down button
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "companyField");
            builder.AddAttribute(4, "class", "pick-input");
            builder.AddAttribute(5, "style", "width: 100%;");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "form-floating form-floating-outline");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "id", "projectnameid");
            builder.AddAttribute(10, "type", "text");
            builder.AddAttribute(11, "value", DisplayProjectName);
            // Placeholder is the localized "Select" and "Project" joined with a space. Loc is
            // injected, so the null-forgiving operator only silences the nullable warning.
            builder.AddAttribute(12, "placeholder", Loc!["Select"].Value + " " + Loc["Project"].Value);
            // The input's value is a one-way binding to DisplayProjectName. Keystrokes go to
            // OnInput and do not write back into the field, so the shown name changes only when
            // code assigns DisplayProjectName.
            builder.AddAttribute(13, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(14, "class", "form-control");
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n        ");
            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "class", "control-label control-label-narrow");
            builder.AddContent(18, LabelName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n    ");
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn btn-arrow");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(24, "style", "width:31px;");
            // Raw markup for a Material Design Icons down-arrow glyph. AddMarkupContent inserts it
            // as HTML, not as escaped text.
            builder.AddMarkupContent(25, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n\n\n");

            // modal dialog
            builder.OpenElement(27, "div");
            // Combined with the style below, this is how OpenModal and CloseModal drive the
            // Bootstrap-style modal from component state rather than through Bootstrap's
            // JavaScript modal API.
            builder.AddAttribute(28, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(29, "id", "addNewCCModal");
            builder.AddAttribute(30, "tabindex", "-1");
            builder.AddAttribute(31, "aria-hidden", "true");
            // --bs-modal-width is a CSS custom property that the modal classes read to set the
            // dialog width to 700px. ModalDisplay is appended last so the trailing display value
            // takes effect.
            builder.AddAttribute(32, "style", "--bs-modal-width:700px;height:auto;display:" + ModalDisplay);
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "modal-content p-3 p-md-4");

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "modal-header");
            builder.OpenElement(39, "h4");
            builder.AddAttribute(40, "class", "modal-title");
            builder.AddAttribute(41, "id", "backDropModalTitle");
            builder.AddContent(42, Loc["SelectProject"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(43, "\n                ");
            builder.OpenElement(44, "button");
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "class", "btn-close");
            // The header close button calls CloseModal directly, so it fades out the same way as
            // the Close buttons in the tab panes.
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(48, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(49, "\n            ");

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "modal-body");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "row");
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col-md-12");

            // tab headers
            builder.OpenElement(56, "ul");
            builder.AddAttribute(57, "class", "nav nav-tabs");
            builder.AddAttribute(58, "id", "modalTabs");
            builder.AddAttribute(59, "role", "tablist");
            builder.OpenElement(60, "li");
            builder.AddAttribute(61, "class", "nav-item");
            builder.AddAttribute(62, "role", "presentation");
            builder.OpenElement(63, "button");
            builder.AddAttribute(64, "class", "nav-link active w-100");
            builder.AddAttribute(65, "id", "projects-tab");
            // data-bs-toggle and data-bs-target let Bootstrap's tab script switch panes on the
            // client. The onclick below also records the choice in SelectedTab, so later Blazor
            // renders keep the same pane active instead of resetting it.
            builder.AddAttribute(66, "data-bs-toggle", "tab");
            builder.AddAttribute(67, "data-bs-target", "#projects-tab-pane");
            builder.AddAttribute(68, "type", "button");
            builder.AddAttribute(69, "role", "tab");
            builder.AddAttribute(70, "aria-controls", "projects-tab-pane");
            builder.AddAttribute(71, "aria-selected", "true");
            builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SelectedTab = "project"; }));
            builder.OpenElement(73, "span");
            builder.AddContent(74, Loc["Projects"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(75, "\n                            ");
            builder.OpenElement(76, "li");
            builder.AddAttribute(77, "class", "nav-item");
            builder.AddAttribute(78, "role", "presentation");
            builder.OpenElement(79, "button");
            builder.AddAttribute(80, "class", "nav-link w-100");
            builder.AddAttribute(81, "id", "proj-recent-tab");
            builder.AddAttribute(82, "data-bs-toggle", "tab");
            builder.AddAttribute(83, "data-bs-target", "#proj-recent-tab-pane");
            builder.AddAttribute(84, "type", "button");
            builder.AddAttribute(85, "role", "tab");
            builder.AddAttribute(86, "aria-controls", "proj-recent-tab-pane");
            builder.AddAttribute(87, "aria-selected", "false");
            builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SelectedTab = "recent"; }));
            builder.OpenElement(89, "span");
            builder.AddContent(90, Loc["Recent"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(91, "\n                        ");

            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "m-0 tab-content p-0");
            builder.AddAttribute(94, "id", "modalTabContent");

            // projects tab
            builder.OpenElement(95, "div");
            // With SelectedTab "project" this renders "tab-pane  show active"; otherwise it
            // renders "tab-pane fade", which hides the pane.
            builder.AddAttribute(96, "class", "tab-pane " + (SelectedTab == "project" ? " show active" : "fade"));
            builder.AddAttribute(97, "id", "projects-tab-pane");
            builder.AddAttribute(98, "role", "tabpanel");
            builder.AddAttribute(99, "aria-labelledby", "projects-tab");
            builder.AddAttribute(100, "tabindex", "0");
            builder.OpenComponent<SfGrid<Project>>(101);
            builder.AddAttribute(102, "ID", "GridProjectPick");
            builder.AddAttribute(103, "AllowResizing", true);
            builder.AddAttribute(104, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(105, "AllowPaging", true);
            builder.AddAttribute(106, "AllowSorting", true);
            builder.AddAttribute(107, "AllowFiltering", true);
            // Everything inside this fragment is the grid's child configuration. Its data manager,
            // paging, events, sorting, filters and columns are all declared as child components.
            builder.AddAttribute(108, "ChildContent", (RenderFragment)(grid =>
            {
                // The data manager is added only after the picker has been opened once, which
                // delays the OData request until the user needs it.
                if (IsInitialRender)
                {
                    grid.OpenComponent<SfDataManager>(109);
                    // $expand asks the OData service to include the related company, contact,
                    // country, KAM and type entities in each row. Without it, the dotted
                    // navigation fields in the columns below, such as CompanyNavigation.Name,
                    // would have no data to show.
                    grid.AddAttribute(110, "Url", GetOdataAddress("odprojects?$expand=companynavigation,contactnavigation,countrynavigation,kamnavigation,typenavigation"));
                    // The OData v4 adaptor turns the grid's paging, sorting and filtering into
                    // OData query options, such as $top, $skip, $orderby and $filter, so the
                    // server does that work.
                    grid.AddAttribute(111, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }
                grid.OpenComponent<GridPageSettings>(112);
                // Ten rows per page. With the OData adaptor, each page change fetches that page
                // from the server.
                grid.AddAttribute(113, "PageSize", 10);
                grid.CloseComponent();
                grid.AddMarkupContent(114, "\n                                    ");
                grid.OpenComponent<GridEvents<Project>>(115);
                // The row click is what makes a selection; there is no separate confirm button.
                grid.AddAttribute(116, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Project>>(this, RecordClickHandler));
                grid.CloseComponent();
                grid.AddMarkupContent(117, "\n                                    ");
                grid.OpenComponent<GridSortSettings>(118);
                grid.AddAttribute(119, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(120);
                    sortSettings.AddAttribute(121, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(122);
                        // Initial sort is Name ascending. Sorting is enabled, so users can change
                        // it.
                        sortColumns.AddAttribute(123, "Field", "Name");
                        sortColumns.AddAttribute(124, "Direction", SortDirection.Ascending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(125, "\n                                    ");
                grid.OpenComponent<GridFilterSettings>(126);
                // In OnEnter mode, a filter-bar value is applied when Enter is pressed.
                // ImmediateModeDelay only applies to Immediate mode.
                grid.AddAttribute(127, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(128, "ImmediateModeDelay", 300);
                grid.AddAttribute(129, "EnableCaseSensitivity", true);
                grid.AddAttribute(130, "ChildContent", (RenderFragment)(filterSettings =>
                {
                    filterSettings.OpenComponent<GridFilterColumns>(131);
                    filterSettings.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(132, "\n                                    ");
                grid.OpenComponent<GridColumns>(133);
                grid.AddAttribute(134, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(135);
                    // Hidden ID column marked as primary key. The grid uses it to identify rows,
                    // and RecordClickHandler reads RowData.ID from the clicked row.
                    columns.AddAttribute(136, "Field", "ID");
                    columns.AddAttribute(137, "HeaderText", "ID");
                    columns.AddAttribute(138, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(139, "Width", "20");
                    columns.AddAttribute(140, "IsPrimaryKey", true);
                    columns.AddAttribute(141, "Visible", false);
                    columns.CloseComponent();
                    columns.AddMarkupContent(142, "\n                                        ");
                    columns.OpenComponent<GridColumn>(143);
                    columns.AddAttribute(144, "Field", "Name");
                    columns.AddAttribute(145, "HeaderText", Loc["Project"].Value);
                    columns.AddAttribute(146, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(147, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(148, "\n                                        ");
                    columns.OpenComponent<GridColumn>(149);
                    columns.AddAttribute(150, "Field", "CompanyNavigation.Name");
                    columns.AddAttribute(151, "HeaderText", Loc["Company"].Value);
                    columns.AddAttribute(152, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(153, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(154, "\n                                        ");
                    columns.OpenComponent<GridColumn>(155);
                    columns.AddAttribute(156, "Field", "ContactNavigation.FullName");
                    columns.AddAttribute(157, "HeaderText", Loc["Contact"].Value);
                    columns.AddAttribute(158, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(159, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(160, "\n                                        ");
                    columns.OpenComponent<GridColumn>(161);
                    columns.AddAttribute(162, "Field", "StartDate");
                    columns.AddAttribute(163, "Type", ColumnType.Date);
                    // Format "d" displays the date in the culture's short date pattern. Filtering
                    // is turned off for this column and for FinishDate.
                    columns.AddAttribute(164, "Format", "d");
                    columns.AddAttribute(165, "HeaderText", Loc["Start"].Value);
                    columns.AddAttribute(166, "AllowFiltering", false);
                    columns.AddAttribute(167, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(168, "Width", "100");
                    columns.CloseComponent();
                    columns.AddMarkupContent(169, "\n                                        ");
                    columns.OpenComponent<GridColumn>(170);
                    columns.AddAttribute(171, "Field", "FinishDate");
                    columns.AddAttribute(172, "HeaderText", Loc["Finish"].Value);
                    columns.AddAttribute(173, "Format", "d");
                    columns.AddAttribute(174, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(175, "AllowFiltering", false);
                    columns.AddAttribute(176, "Width", "100");
                    columns.CloseComponent();
                    columns.AddMarkupContent(177, "\n                                        ");
                    columns.OpenComponent<GridColumn>(178);
                    columns.AddAttribute(179, "Field", "Closed");
                    columns.AddAttribute(180, "DisplayAsCheckBox", true);
                    columns.AddAttribute(181, "HeaderText", Loc["Closed"].Value);
                    columns.AddAttribute(182, "Type", ColumnType.Boolean);
                    columns.AddAttribute(183, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(184, "Width", "70");
                    // Replaces the Closed column's filter-bar cell with a tri-state checkbox. The
                    // context passed in is the column's current PredicateModel. An empty value is
                    // treated as no filter (null, the indeterminate state); otherwise the value is
                    // cast to bool?. For example, after filtering by true, the checkbox re-renders
                    // as checked.
                    columns.AddAttribute(185, "FilterTemplate", (RenderFragment<object>)(context => filterTemplate =>
                    {
                        var predicate = context as PredicateModel;
                        bool? closedFilter = !string.IsNullOrEmpty(predicate.Value.ToString()) ? (bool?)predicate.Value : null;
                        filterTemplate.OpenComponent<SfCheckBox<bool?>>(186);
                        filterTemplate.AddAttribute(187, "Checked", closedFilter);
                        filterTemplate.AddAttribute(188, "EnableTriState", true);
                        filterTemplate.AddAttribute(189, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?>>(this, OnClosedValueChange));
                        filterTemplate.CloseComponent();
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(190, "\n                                        ");
                    columns.OpenComponent<GridColumn>(191);
                    columns.AddAttribute(192, "Field", "TypeNavigation.Name");
                    columns.AddAttribute(193, "HeaderText", Loc["Type"].Value);
                    columns.AddAttribute(194, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(195, "Width", "80");
                    columns.CloseComponent();
                    columns.AddMarkupContent(196, "\n                                        ");
                    columns.OpenComponent<GridColumn>(197);
                    columns.AddAttribute(198, "Field", "KAMNavigation.FullName");
                    columns.AddAttribute(199, "HeaderText", Loc["KAM"].Value);
                    columns.AddAttribute(200, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(201, "Width", "100");
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered grid instance in GridProjectPick so OnClosedValueChange can call
            // its filter methods. The capture must come after the component's attributes, which is
            // why it sits here.
            builder.AddComponentReferenceCapture(202, component => GridProjectPick = (SfGrid<Project>)component);
            builder.CloseComponent();
            builder.AddMarkupContent(203, "\n                                ");
            builder.OpenElement(204, "div");
            builder.AddAttribute(205, "class", "text-end");
            builder.OpenElement(206, "button");
            builder.AddAttribute(207, "type", "button");
            builder.AddAttribute(208, "class", "btn btn-outline-secondary me-2 mt-2");
            // The Projects and Recent panes each have their own Clear and Close buttons, and both
            // panes route them to the same handlers.
            builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(210, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(211, Loc["Clear"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(212, "\n                                    ");
            builder.OpenElement(213, "button");
            builder.AddAttribute(214, "type", "button");
            builder.AddAttribute(215, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(216, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(217, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(218, "\n                            ");

            // recent tab
            builder.OpenElement(219, "div");
            // Same show/fade switch as the Projects pane, keyed on SelectedTab "recent".
            builder.AddAttribute(220, "class", "tab-pane  " + (SelectedTab == "recent" ? " show active" : "fade"));
            builder.AddAttribute(221, "id", "proj-recent-tab-pane");
            builder.AddAttribute(222, "role", "tabpanel");
            builder.AddAttribute(223, "aria-labelledby", "proj-recent-tab");
            builder.AddAttribute(224, "tabindex", "0");
            builder.OpenComponent<SfGrid<History>>(225);
            builder.AddAttribute(226, "ID", "GridRecentPick");
            builder.AddAttribute(227, "AllowFiltering", true);
            builder.AddAttribute(228, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(229, "AllowResizing", true);
            // Local data source taken straight from appData.HistoryCache. Without a data manager,
            // sorting and filtering run in the browser over that collection.
            builder.AddAttribute(230, "DataSource", (IEnumerable<History>)appData.HistoryCache);
            builder.AddAttribute(231, "AllowSorting", true);
            builder.AddAttribute(232, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<History>>(233);
                grid.AddAttribute(234, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<History>>(this, RecordRecentClickHandler));
                grid.CloseComponent();
                grid.AddMarkupContent(235, "\n                                    ");
                grid.OpenComponent<GridSortSettings>(236);
                grid.AddAttribute(237, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(238);
                    sortSettings.AddAttribute(239, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(240);
                        // Newest history entries first. Time is a hidden column, but it still has
                        // to be declared below so the grid can sort on it.
                        sortColumns.AddAttribute(241, "Field", "Time");
                        sortColumns.AddAttribute(242, "Direction", SortDirection.Descending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(243, "\n                                    ");
                grid.OpenComponent<GridFilterSettings>(244);
                grid.AddAttribute(245, "EnableCaseSensitivity", true);
                grid.AddAttribute(246, "ChildContent", (RenderFragment)(filterSettings =>
                {
                    filterSettings.OpenComponent<GridFilterColumns>(247);
                    filterSettings.AddAttribute(248, "ChildContent", (RenderFragment)(filterColumns =>
                    {
                        filterColumns.OpenComponent<GridFilterColumn>(249);
                        // Initial filter Entity equal "project", taken from projectString, so only
                        // project picks appear. It can only apply because the hidden Entity column
                        // is declared below.
                        filterColumns.AddAttribute(250, "Field", "Entity");
                        filterColumns.AddAttribute(251, "Operator", Syncfusion.Blazor.Operator.Equal);
                        filterColumns.AddAttribute(252, "Predicate", "and");
                        // Cast to object because the filter column's Value parameter is
                        // object-typed.
                        filterColumns.AddAttribute(253, "Value", (object)projectString);
                        filterColumns.CloseComponent();
                    }));
                    filterSettings.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(254, "\n                                    ");
                grid.OpenComponent<GridColumns>(255);
                grid.AddAttribute(256, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(257);
                    columns.AddAttribute(258, "Field", "Entity");
                    columns.AddAttribute(259, "HeaderText", "Type");
                    columns.AddAttribute(260, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(261, "Width", "20");
                    columns.AddAttribute(262, "Visible", false);
                    columns.CloseComponent();
                    columns.AddMarkupContent(263, "\n                                        ");
                    columns.OpenComponent<GridColumn>(264);
                    columns.AddAttribute(265, "Field", "TargetText");
                    columns.AddAttribute(266, "HeaderText", Loc["Project"].Value);
                    columns.AddAttribute(267, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(268, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(269, "\n                                        ");
                    columns.OpenComponent<GridColumn>(270);
                    columns.AddAttribute(271, "Field", "Time");
                    columns.AddAttribute(272, "HeaderText", "Time");
                    columns.AddAttribute(273, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(274, "Width", "150");
                    columns.AddAttribute(275, "Visible", false);
                    columns.CloseComponent();
                    columns.AddMarkupContent(276, "\n                                        ");
                    columns.OpenComponent<GridColumn>(277);
                    columns.AddAttribute(278, "Field", "TargetID");
                    columns.AddAttribute(279, "HeaderText", "TargetID");
                    columns.AddAttribute(280, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(281, "Width", "150");
                    columns.AddAttribute(282, "Visible", false);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered Recent grid in GridRecentPick so RecordRecentClickHandler can
            // refresh it after a pick.
            builder.AddComponentReferenceCapture(283, component => GridRecentPick = (SfGrid<History>)component);
            builder.CloseComponent();
            builder.AddMarkupContent(284, "\n                                ");
            builder.OpenElement(285, "div");
            builder.AddAttribute(286, "class", "text-end");
            builder.OpenElement(287, "button");
            builder.AddAttribute(288, "type", "button");
            builder.AddAttribute(289, "class", "btn btn-outline-secondary me-2 mt-2");
            builder.AddAttribute(290, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(291, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(292, Loc["Clear"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(293, "\n                                    ");
            builder.OpenElement(294, "button");
            builder.AddAttribute(295, "type", "button");
            builder.AddAttribute(296, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(297, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(298, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // These seven closes unwind, in order, the tab content, col-md-12, row, modal-body,
            // modal-content, modal-dialog and the outer modal div. Each OpenElement needs a
            // matching CloseElement, or the render tree is invalid.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(299, "\n");
            // Inline styles. control-label-narrow sizes the floating label above the input.
            builder.AddMarkupContent(300, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>\n");
            // Pins the modal's close button in its top-right corner, as used by the modal-simple
            // dialog class above.
            builder.AddMarkupContent(301, "<style>\n    .modal-simple .btn-close {\n        position: absolute;\n        top: 1.5rem;\n        right: 1.5rem;\n    }\n</style>");
        }

    }
}
