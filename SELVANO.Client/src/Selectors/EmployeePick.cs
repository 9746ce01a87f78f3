/*
 * Lets the user pick an employee through a text input and a dropdown button, both of which open a
 * modal with two tabs: a paged, sortable, filterable grid of employees loaded over OData, and a
 * grid of recently picked employees held in AppData. Picking a row records it in the recents, sets
 * the shown name, raises EmployeeIdChanged with the row's ID and closes the modal, while clearing
 * raises it with null. The modal is shown and hidden only through the strings ModalDisplay and
 * ModalClass, which OpenModal and CloseModal set in a timed order before re-rendering. The
 * employee grid gets its data manager only after IsInitialRender is set on the first open. The
 * optional Team parameter adds an IsTeam equality filter to both grids.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Selectors
{
    public class EmployeePick : ComponentBase
    {
        /// <summary>
        /// Supplies every visible label, placeholder, tab title and column header through lookups
        /// on GlobalRes keys.
        /// </summary>
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        /// <summary>
        /// Only its BaseAddress is read here, to build the OData URL in GetOdataAddress.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Holds the recent-employee list: both row-click handlers add to it, and RecentGrid binds
        /// to its EmployeeRecentCache.
        /// </summary>
        [Inject]
        private AppData AppData { get; set; }

        /// <summary>
        /// Initial name to show; OnInitialized copies it once into DisplayEmployeeFullName, so a
        /// later change by the parent does not update the input, and SetDisplayName is the way to
        /// change the shown text afterwards.
        /// </summary>
        [Parameter]
        public string? EmployeeFullName { get; set; }

        /// <summary>
        /// Paired with EmployeeIdChanged for two-way binding; this component raises the change but
        /// does not itself read this value.
        /// </summary>
        [Parameter]
        public Guid? EmployeeId { get; set; }

        /// <summary>
        /// When true or false, both grids start with an IsTeam equality filter on this value (see
        /// TeamFilter); when null, no such filter is added.
        /// </summary>
        [Parameter]
        public bool? Team { get; set; }

        /// <summary>
        /// Floating label text; the label element is rendered only when this is neither null nor
        /// empty.
        /// </summary>
        [Parameter]
        public string? LabelName { get; set; }

        /// <summary>
        /// Raised with the picked row's ID, or with null when the selection is cleared by emptying
        /// the input or pressing Clear.
        /// </summary>
        [Parameter]
        public EventCallback<Guid?> EmployeeIdChanged { get; set; }

        private Dictionary<string, object> btnAttributes = new Dictionary<string, object>()
        {
            {"type", "button"},
            {"style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px"}
        };

        Syncfusion.Blazor.Inputs.SfTextBox empPick;
        Syncfusion.Blazor.Popups.SfDialog? PickDlg;
        /// <summary>
        /// ModalDisplay feeds the modal's inline display style and ModalClass its class list;
        /// OpenModal and CloseModal change them one after the other so the CSS fade can play.
        /// </summary>
        string ModalDisplay = "none";
        string ModalClass = "";
        public bool ShowPickDialog = false;
        SfGrid<Employee> GridEmployeePick;
        SfGrid<EmployeeRecent>? GridRecentPick;
        /// <summary>
        /// Either "emp" or "recent"; the matching tab pane gets "show active" and the other gets
        /// "fade".
        /// </summary>
        string SelectedTab = "emp";
        /// <summary>
        /// Starts false and becomes true on the first open from the input or arrow button; while
        /// false the employee grid is rendered without its SfDataManager, so it has no OData
        /// source. Nothing in this class sets it back to false.
        /// </summary>
        bool IsInitialRender = false;
        /// <summary>
        /// The text bound to the input's value; this, not EmployeeFullName, is what the user sees.
        /// </summary>
        string DisplayEmployeeFullName = "";

        protected override void OnInitialized()
        {
            // Seeds the shown text once from the parameter.
            DisplayEmployeeFullName = EmployeeFullName;
        }

        /// <summary>
        /// Typing opens the picker instead of searching. If the input becomes empty, for example
        /// after deleting the last character, the selection is cleared and the modal is not opened.
        /// </summary>
        private async Task OnInput(ChangeEventArgs args)
        {
            if (args.Value.ToString() == "")
            {
                // Clear the employee
                await EmployeeIdChanged.InvokeAsync(null);
                // The return keeps an emptied input from opening the modal.
                DisplayEmployeeFullName = "";
                return;
            }

            // Set before OpenModal so the render that opens the modal already includes the
            // employee data manager.
            IsInitialRender = true;
            await OpenModal();
        }

        /// <summary>
        /// Opens in two steps: display becomes block while the "show" class is still absent, then
        /// after 100 ms "show" is added so the fade-in transition has a visible element to animate.
        /// When called from an event handler, Blazor renders at the await, so the block display
        /// appears first; the final StateHasChanged renders the added class.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// Reverse order of OpenModal: drop "show" first so the fade-out starts, wait 250 ms for it
        /// to finish, then set display to none and re-render.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }


        /// <summary>
        /// The arrow button opens the picker without the user having to type.
        /// </summary>
        async void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;    
            await OpenModal();
        }

        /// <summary>
        /// Wired to the Clear button under both grids: notifies the parent with null, empties the
        /// shown name and closes the modal.
        /// </summary>
        async Task onClearButtonClick(MouseEventArgs args)
        {
            await EmployeeIdChanged.InvokeAsync(null);
            DisplayEmployeeFullName = "";
            await CloseModal();
        }

        async void onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
        }

        /// <summary>
        /// Click on a row of the employee grid: the row is added to the local recents, then the
        /// shown name is set, the parent is notified with the ID, and the modal closes.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Employee> args)
        {
            // Add employee to recents (local)
            AppData.AddEmployeeRecent(args.RowData.ID, args.RowData.FullName, args.RowData.IsTeam);

            // Set display values
            DisplayEmployeeFullName = args.RowData.FullName;
            // The shown name is already set when the parent is told of the new ID, so a render
            // caused by the callback shows the new name.
            await EmployeeIdChanged.InvokeAsync(args.RowData.ID);
            await CloseModal();
        }

        /// <summary>
        /// Click on a row of the recent grid: the same steps as RecordClickHandler, plus a refresh
        /// of the recent grid, since AddEmployeeRecent has just changed the cache that grid is
        /// bound to.
        /// </summary>
        public async Task RecordRecentClickHandler(RecordClickEventArgs<EmployeeRecent> args)
        {
            // Update client side recents
            AppData.AddEmployeeRecent(args.RowData.ID, args.RowData.FullName, args.RowData.IsTeam);

            await EmployeeIdChanged.InvokeAsync(args.RowData.ID);
            DisplayEmployeeFullName = args.RowData.FullName;

            // Recents have been changed so refresh grid
            await GridRecentPick.Refresh();

            // Closing comes last, after the parent has been notified and the grid refreshed.
            await CloseModal();
        }

        /// <summary>
        /// Closes the picker when the modal overlay is clicked.
        /// </summary>
        public async Task OverlayClick(Syncfusion.Blazor.Popups.OverlayModalClickEventArgs args)
        {
            await CloseModal();
        }

        /// <summary>
        /// Joins the client's absolute base URI, "odata/" and the path; with a base ending in "/"
        /// and path "odemployees?...", the result is the base followed by "odata/odemployees?...".
        /// </summary>
        private string GetOdataAddress(string path)
        {
            return Http.BaseAddress.AbsoluteUri + "odata/" + path;
        }

        /// <summary>
        /// Lets a parent holding a reference to this component change the shown text without
        /// changing the ID; it does not call StateHasChanged, so the new text appears on the next
        /// render.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayEmployeeFullName = name;
        }

        /// <summary>
        /// The sequence numbers are fixed literals so Blazor's diff can match the same element
        /// across renders; an added element needs its own number, in increasing order within this
        /// method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n\n");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "employeeField");
            builder.AddAttribute(4, "class", "pick-input");
            builder.AddAttribute(5, "style", "width: 100%;");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "form-floating form-floating-outline");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "id", "employeefullnameid");
            builder.AddAttribute(10, "type", "text");
            builder.AddAttribute(11, "value", DisplayEmployeeFullName);
            // The placeholder joins two localized strings with a space.
            builder.AddAttribute(12, "placeholder", (string)Loc["Select"] + " " + (string)Loc["Employee"]);
            // oninput fires on every keystroke, so the first character typed opens the modal.
            builder.AddAttribute(13, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(14, "class", "form-control");
            builder.CloseElement();
            // The label follows the input inside the form-floating div, only when LabelName has
            // text.
            if (!string.IsNullOrEmpty(LabelName))
            {
                builder.OpenElement(15, "label");
                builder.AddAttribute(16, "class", "control-label control-label-narrow");
                builder.AddContent(17, LabelName);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n    ");

            // The arrow button beside the input opens the modal through onButtonClick.
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "btn btn-arrow");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(23, "style", "width:31px;");
            builder.AddMarkupContent(24, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n\n");

            // Employee Picker Modal Dialog
            builder.OpenElement(26, "div");
            // ModalClass is either empty or "show"; "fade" is always present, so toggling "show"
            // drives the transition.
            builder.AddAttribute(27, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(28, "id", "addNewCCModal");
            builder.AddAttribute(29, "tabindex", "-1");
            builder.AddAttribute(30, "aria-hidden", "true");
            // The width is fixed at 800px through a CSS variable, and display comes from
            // ModalDisplay, so the modal stays in the markup and is shown or hidden by style
            // alone.
            builder.AddAttribute(31, "style", "--bs-modal-width:800px;display:" + ModalDisplay + ";height:auto;");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "modal-content p-3 p-md-4");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "modal-header");
            builder.OpenElement(38, "h4");
            builder.AddAttribute(39, "class", "modal-title");
            builder.AddAttribute(40, "id", "backDropModalTitle");
            builder.AddContent(41, (string)Loc["SelectEmployee"]);
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n                ");
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "type", "button");
            builder.AddAttribute(45, "class", "btn-close");
            // The header's close button calls CloseModal directly.
            builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(47, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(48, "\n            ");

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "modal-body p-md-0");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "row");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "col-md-12");

            builder.OpenElement(55, "ul");
            builder.AddAttribute(56, "class", "nav nav-tabs");
            builder.AddAttribute(57, "id", "modalTabs");
            builder.AddAttribute(58, "role", "tablist");

            builder.OpenElement(59, "li");
            builder.AddAttribute(60, "class", "nav-item");
            builder.AddAttribute(61, "role", "presentation");
            builder.OpenElement(62, "button");
            builder.AddAttribute(63, "class", "nav-link active w-100");
            builder.AddAttribute(64, "id", "select-employee-tab");
            builder.AddAttribute(65, "data-bs-toggle", "tab");
            builder.AddAttribute(66, "data-bs-target", "#select-employee-tab-pane");
            builder.AddAttribute(67, "type", "button");
            builder.AddAttribute(68, "role", "tab");
            builder.AddAttribute(69, "aria-controls", "select-employee-tab-pane");
            builder.AddAttribute(70, "aria-selected", "true");
            // Besides Bootstrap's data-bs-toggle attributes, the click stores the tab in
            // SelectedTab, which sets the pane classes on the next render.
            builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SelectedTab = "emp"; }));
            builder.OpenElement(72, "span");
            builder.AddContent(73, (string)Loc["Employees"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n                            ");

            builder.OpenElement(75, "li");
            builder.AddAttribute(76, "class", "nav-item");
            builder.AddAttribute(77, "role", "presentation");
            builder.OpenElement(78, "button");
            builder.AddAttribute(79, "class", "nav-link w-100");
            builder.AddAttribute(80, "id", "recent-employee-tab");
            builder.AddAttribute(81, "data-bs-toggle", "tab");
            builder.AddAttribute(82, "data-bs-target", "#recent-employee-tab-pane");
            builder.AddAttribute(83, "type", "button");
            builder.AddAttribute(84, "role", "tab");
            builder.AddAttribute(85, "aria-controls", "recent-employee-tab-pane");
            builder.AddAttribute(86, "aria-selected", "false");
            builder.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SelectedTab = "recent"; }));
            builder.AddContent(88, (string)Loc["Recent"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(89, "\n                        ");

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "m-0 tab-content p-0");
            builder.AddAttribute(92, "id", "modalTabContent");

            builder.OpenElement(93, "div");
            // The pane class is worked out from SelectedTab at render time: "show active" when
            // "emp" is selected, otherwise "fade".
            builder.AddAttribute(94, "class", "tab-pane " + (SelectedTab == "emp" ? "show active" : "fade"));
            builder.AddAttribute(95, "id", "select-employee-tab-pane");
            builder.AddAttribute(96, "role", "tabpanel");
            builder.AddAttribute(97, "aria-labelledby", "select-employee-tab");
            builder.AddAttribute(98, "tabindex", "0");
            // Both panes render the same PickButtons fragment, so Clear and Close appear under
            // each grid.
            builder.AddContent(99, EmployeeGrid);
            builder.AddMarkupContent(100, "\n                                ");
            builder.AddContent(101, PickButtons);
            builder.CloseElement();
            builder.AddMarkupContent(102, "\n                            ");

            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "tab-pane " + (SelectedTab == "recent" ? "show active" : "fade"));
            builder.AddAttribute(105, "id", "recent-employee-tab-pane");
            builder.AddAttribute(106, "role", "tabpanel");
            builder.AddAttribute(107, "aria-labelledby", "recent-employee-tab");
            builder.AddAttribute(108, "tabindex", "0");
            builder.AddContent(109, RecentGrid);
            builder.AddMarkupContent(110, "\n                                ");
            builder.AddContent(111, PickButtons);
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
        /// The employee grid shows ten rows per page, sorted by FullName ascending, with resizing,
        /// sorting and a filter bar, plus the Team filter when Team has a value.
        /// </summary>
        private RenderFragment EmployeeGrid => builder =>
        {
            builder.OpenComponent<SfGrid<Employee>>(0);
            builder.AddAttribute(1, "ID", "GridEmployeePick");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(4, "AllowPaging", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                // Until IsInitialRender is true the data manager is left out and sequence numbers
                // 0 to 2 are not emitted, so the grid starts with no data source.
                if (IsInitialRender)
                {
                    grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(0);
                    // The $expand option asks the OData service to include the business unit
                    // navigation, which the "BusinessUnitNavigation.UnitName" column reads.
                    grid.AddAttribute(1, "Url", GetOdataAddress("odemployees?$expand=businessunitnavigation"));
                    grid.AddAttribute(2, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }

                grid.OpenComponent<GridPageSettings>(3);
                grid.AddAttribute(4, "PageSize", 10);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<Employee>>(5);
                grid.AddAttribute(6, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Employee>>(this, RecordClickHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridSortSettings>(7);
                // Uses the shared SortBy helper for a single ascending sort on FullName.
                grid.AddAttribute(8, "ChildContent", SortBy("FullName", Syncfusion.Blazor.Grids.SortDirection.Ascending));
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(9);
                // The filter bar applies a filter when Enter is pressed, and filtering is case
                // sensitive.
                grid.AddAttribute(10, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(11, "ImmediateModeDelay", 300);
                grid.AddAttribute(12, "EnableCaseSensitivity", true);
                grid.AddAttribute(13, "ChildContent", TeamFilter);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(14);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(0);
                    // The hidden ID column is the primary key, giving each row the identity that
                    // the click handlers pass on as RowData.ID.
                    columns.AddAttribute(1, "Field", "ID");
                    columns.AddAttribute(2, "HeaderText", "ID");
                    columns.AddAttribute(3, "ShowInColumnChooser", false);
                    columns.AddAttribute(4, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(5, "Width", "20");
                    columns.AddAttribute(6, "IsPrimaryKey", true);
                    columns.AddAttribute(7, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(8);
                    columns.AddAttribute(9, "Field", "FullName");
                    columns.AddAttribute(10, "HeaderText", (string)Loc["Name"]);
                    columns.AddAttribute(11, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(12, "Width", "150");
                    columns.AddAttribute(13, "AllowFiltering", true);
                    // The text columns use Contains, so a fragment typed in the filter bar matches
                    // anywhere in the value, such as "son" finding a name ending in "son".
                    columns.AddAttribute(14, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(15);
                    columns.AddAttribute(16, "Field", "JobTitle");
                    columns.AddAttribute(17, "HeaderText", (string)Loc["Title"]);
                    columns.AddAttribute(18, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(19, "Width", "120");
                    columns.AddAttribute(20, "AllowFiltering", true);
                    columns.AddAttribute(21, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(22);
                    // The dotted field path reads the unit name from the nested object loaded
                    // through $expand.
                    columns.AddAttribute(23, "Field", "BusinessUnitNavigation.UnitName");
                    columns.AddAttribute(24, "HeaderText", (string)Loc["Business Unit"]);
                    columns.AddAttribute(25, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(26, "Width", "100");
                    columns.AddAttribute(27, "AllowFiltering", true);
                    columns.AddAttribute(28, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(29);
                    // Shown as a check box; the Team filter, when set, also targets this field.
                    columns.AddAttribute(30, "Field", "IsTeam");
                    columns.AddAttribute(31, "HeaderText", (string)Loc["Is Team"]);
                    columns.AddAttribute(32, "DisplayAsCheckBox", true);
                    columns.AddAttribute(33, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(34, "Width", "50");
                    columns.AddAttribute(35, "AllowFiltering", true);
                    columns.AddAttribute(36, "Visible", true);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered grid instance in GridEmployeePick whenever it is rendered.
            builder.AddComponentReferenceCapture(8, reference => GridEmployeePick = (SfGrid<Employee>)reference);
            builder.CloseComponent();
        };

        /// <summary>
        /// The recent grid binds to the local AppData cache with no paging or OData, sorted by
        /// Accessed descending so the latest entries come first.
        /// </summary>
        private RenderFragment RecentGrid => builder =>
        {
            builder.OpenComponent<SfGrid<EmployeeRecent>>(0);
            builder.AddAttribute(1, "ID", "GridRecentPick");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "ClipMode", ClipMode.EllipsisWithTooltip);
            // Bound directly to the cache, which is why RecordRecentClickHandler calls Refresh
            // after changing the recents.
            builder.AddAttribute(4, "DataSource", (IEnumerable<EmployeeRecent>)AppData.EmployeeRecentCache);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<EmployeeRecent>>(0);
                grid.AddAttribute(1, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<EmployeeRecent>>(this, RecordRecentClickHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridSortSettings>(2);
                grid.AddAttribute(3, "ChildContent", SortBy("Accessed", Syncfusion.Blazor.Grids.SortDirection.Descending));
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(4);
                // Same case-sensitive settings and Team filter as the employee grid, but no filter
                // bar mode is set.
                grid.AddAttribute(5, "EnableCaseSensitivity", true);
                grid.AddAttribute(6, "ChildContent", TeamFilter);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(7);
                grid.AddAttribute(8, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Field", "ID");
                    columns.AddAttribute(2, "HeaderText", "ID");
                    columns.AddAttribute(3, "ShowInColumnChooser", false);
                    columns.AddAttribute(4, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(5, "Width", "20");
                    columns.AddAttribute(6, "IsPrimaryKey", true);
                    columns.AddAttribute(7, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(8);
                    columns.AddAttribute(9, "Field", "FullName");
                    columns.AddAttribute(10, "HeaderText", (string)Loc["Name"]);
                    columns.AddAttribute(11, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(12, "Width", "300");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(13);
                    columns.AddAttribute(14, "Field", "Accessed");
                    columns.AddAttribute(15, "HeaderText", "Accessed");
                    columns.AddAttribute(16, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(17, "Width", "150");
                    columns.AddAttribute(18, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(19);
                    columns.AddAttribute(20, "Field", "IsTeam");
                    columns.AddAttribute(21, "DisplayAsCheckBox", true);
                    columns.AddAttribute(22, "HeaderText", "IsTeam");
                    columns.AddAttribute(23, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(24, "Width", "50");
                    columns.AddAttribute(25, "Visible", true);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered grid in GridRecentPick, the reference RecordRecentClickHandler
            // refreshes.
            builder.AddComponentReferenceCapture(7, reference => GridRecentPick = (SfGrid<EmployeeRecent>)reference);
            builder.CloseComponent();
        };

        /// <summary>
        /// The Clear and Close buttons, rendered once in each tab pane and wired to the same
        /// handlers in both.
        /// </summary>
        private RenderFragment PickButtons => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-end");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-outline-secondary me-2 mt-2");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(6, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(7, (string)Loc["Clear"]);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n                                    ");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "type", "button");
            builder.AddAttribute(11, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(13, (string)Loc["Close"]);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Always emits a GridFilterColumns element, but adds the IsTeam column inside it only when
        /// Team has a value. For example, Team = true yields an "and" predicate of IsTeam equal to
        /// true; Team = null yields an empty filter list.
        /// </summary>
        private RenderFragment TeamFilter => settings =>
        {
            settings.OpenComponent<GridFilterColumns>(0);
            settings.AddAttribute(1, "ChildContent", (RenderFragment)(columns =>
            {
                if (Team.HasValue)
                {
                    columns.OpenComponent<GridFilterColumn>(0);
                    columns.AddAttribute(1, "Field", "IsTeam");
                    columns.AddAttribute(2, "Operator", Operator.Equal);
                    columns.AddAttribute(3, "Predicate", "and");
                    // The nullable bool is boxed as its underlying bool value, since HasValue was
                    // checked above.
                    columns.AddAttribute(4, "Value", (object)Team);
                    columns.CloseComponent();
                }
            }));
            settings.CloseComponent();
        };

        /// <summary>
        /// Builds sort settings for exactly one column and direction; used for FullName ascending
        /// on the employee grid and Accessed descending on the recent grid.
        /// </summary>
        private static RenderFragment SortBy(string field, Syncfusion.Blazor.Grids.SortDirection direction) => settings =>
        {
            settings.OpenComponent<GridSortColumns>(0);
            settings.AddAttribute(1, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridSortColumn>(0);
                columns.AddAttribute(1, "Field", field);
                columns.AddAttribute(2, "Direction", direction);
                columns.CloseComponent();
            }));
            settings.CloseComponent();
        };
    }
}
