/*
 * A modal picker for choosing one Employee record and passing its ID to the parent. The parent
 * holds a reference to the component and calls Show, which sets ShowPickDialog and triggers a
 * render. BuildRenderTree then builds an SfDialog with two tabs: a paged, sorted, filterable grid
 * fed from an OData endpoint, and a grid of recent picks bound to appData.EmployeeRecentCache.
 * Clicking a row in either grid records the pick through appData.AddEmployeeRecent, sends the
 * row's ID through DataChanged and hides the dialog. Clear sends null instead, and Close or an
 * overlay click only hides the dialog. When Team has a value, both grids get an initial filter on
 * IsTeam.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;


using SELVANO.Client.Resources;

using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Spinner;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// The component builds its markup in code through BuildRenderTree rather than Razor markup, so
    /// all child components, attributes and event wiring are set up in that one method.
    /// </summary>
    public class EmployeeSelectDlg : ComponentBase
    {
        
        /// <summary>
        /// Supplies the tab header, column header and button captions; each indexer result is cast
        /// to string before it is passed as an attribute.
        /// </summary>
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; } = null;

        /// <summary>
        /// Only BaseAddress is read, to build the OData address of the employee grid, so
        /// BaseAddress must be set before the first render.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; } = null;

        /// <summary>
        /// Shared application state: both click handlers add the picked entry to it, and the recent
        /// tab's grid uses its EmployeeRecentCache as the data source.
        /// </summary>
        [Inject]
        AppData appData { get; set; } = null;

        /// <summary>
        /// Null means no team filter. True or false adds an IsTeam equality filter column to both
        /// grids, so with Team = false the grids start out showing only rows whose IsTeam is false.
        /// </summary>
        [Parameter]
        public bool? Team { get; set; } = null;

        /// <summary>
        /// Text shown on the first tab's header.
        /// </summary>
        [Parameter]
        public string DialogTitle { get; set; }
        
        /// <summary>
        /// Receives the picked ID after a row click, or null when Clear is pressed.
        /// </summary>
        [Parameter]
        public EventCallback<Guid?> DataChanged { get; set; }
        
        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree.
        /// </summary>
        SfDialog PickDlg { get; set; }
        /// <summary>
        /// Bound to the dialog's Visible attribute. Show sets it to true; Close, Clear, an overlay
        /// click, a completed pick and the dialog's own VisibleChanged callback set it back.
        /// </summary>
        public bool ShowPickDialog { get; set; } = false;

        /// <summary>
        /// Set by the reference capture on the employee grid whenever that tab's content renders.
        /// </summary>
        SfGrid<Employee> GridEmployeePick { get; set; }
        /// <summary>
        /// Set by the reference capture on the recent grid whenever that tab's content renders.
        /// </summary>
        SfGrid<EmployeeRecent> GridRecentPick { get; set; }
        /// <summary>
        /// It is only assigned in OnInitialized, so the data manager block in BuildRenderTree is
        /// emitted on every render of this component.
        /// </summary>
        bool IsInitialRender { get; set; }
        /// <summary>
        /// Controls the spinner in both grids and is true only while a click handler awaits
        /// DataChanged.
        /// </summary>
        bool IsLoading { get; set; }
        /// <summary>
        /// Called from outside the component's own event handling, so Blazor does not re-render on
        /// its own. StateHasChanged queues the render that passes Visible = true to the dialog.
        /// </summary>
        public void Show()
        {
            this.ShowPickDialog = true;
            StateHasChanged();
        }
        /// <summary>
        /// Runs once per component instance, before the first BuildRenderTree call.
        /// </summary>
        protected override void OnInitialized()
        {
            IsInitialRender = true;
        }
        /// <summary>
        /// Joins strings without adding a separator, so the base address must end with a slash. For
        /// example, a base address whose path is "/app/" plus the path "odemployees" gives
        /// "/app/odata/odemployees" on the same host.
        /// </summary>
        private string GetOdataAddress(string path)
        {
            return Http.BaseAddress.AbsoluteUri + "odata/" + path;
        }

        /// <summary>
        /// Hides the dialog without invoking DataChanged, so the parent keeps its current value.
        /// The event callback is created with this component as receiver, so Blazor re-renders
        /// after the handler and no explicit StateHasChanged is needed.
        /// </summary>
        private void onCloseButtonClick(MouseEventArgs args)
        {
            this.ShowPickDialog = false;
        }
        /// <summary>
        /// new Guid?() is null, so the parent is told the selection was cleared. The parent's
        /// callback is awaited before the dialog is hidden.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await DataChanged.InvokeAsync(new Guid?());
            this.ShowPickDialog = false;
        }

        /// <summary>
        /// Records the pick in the recent list first, then awaits the parent, then hides the
        /// dialog. ComponentBase re-renders when a handler's first await suspends, so the spinner
        /// only becomes visible if the parent's callback actually yields; otherwise IsLoading is
        /// already false by the next render.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Employee> args)
        {
            IsLoading = true;
            appData.AddEmployeeRecent(args.RowData.ID, args.RowData.FullName, args.RowData.IsTeam);

            await DataChanged.InvokeAsync(args.RowData.ID);
            IsLoading = false;
            ShowPickDialog = false;
        }
        
        /// <summary>
        /// Same sequence as RecordClickHandler, but for a row of the recent grid. The row's own ID,
        /// FullName and IsTeam are passed back to AddEmployeeRecent, so picking from the recent tab
        /// records the pick again just like a pick from the full list.
        /// </summary>
        public async Task RecordRecentClickHandler(RecordClickEventArgs<EmployeeRecent> args)
        {
            IsLoading = true;
            appData.AddEmployeeRecent(args.RowData.ID, args.RowData.FullName, args.RowData.IsTeam);

            await DataChanged.InvokeAsync(args.RowData.ID);
            IsLoading = false;
            ShowPickDialog = false;
        }

        /// <summary>
        /// Clicking the modal backdrop closes the dialog as Close does, with no value sent to the
        /// parent.
        /// </summary>
        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            this.ShowPickDialog = false;
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames between renders.
        /// They only need to increase in source order within each builder, and gaps are fine. New
        /// frames need numbers that are not already used in the same builder, or diffing can
        /// mismatch components.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "500px");
            builder.AddAttribute(2, "MinHeight", "600px");
            builder.AddAttribute(3, "AllowDragging", true);
            builder.AddAttribute(4, "IsModal", true);
            // Visible together with VisibleChanged forms a two-way binding, so when the dialog
            // closes itself, ShowPickDialog follows it and the next render does not reopen it.
            builder.AddAttribute(5, "Visible", ShowPickDialog);
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowPickDialog = value; }));
            // The dialog's child content holds the template with the tabbed body and, after it,
            // the DialogEvents registration for overlay clicks.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(8);
                dialog.AddAttribute(9, "Content", (RenderFragment)(content =>
                {
                    // A fixed 550px tab height inside a dialog with a 600px minimum height keeps
                    // the tabs and buttons inside the dialog body.
                    content.OpenComponent<SfTab>(10);
                    content.AddAttribute(11, "Height", "550px");
                    content.AddAttribute(12, "ShowCloseButton", false);
                    content.AddAttribute(13, "ChildContent", (RenderFragment)(tabs =>
                    {
                        tabs.OpenComponent<TabItems>(14);
                        tabs.AddAttribute(15, "ChildContent", (RenderFragment)(items =>
                        {
                            // employee list
                            items.OpenComponent<TabItem>(16);
                            items.AddAttribute(17, "ChildContent", (RenderFragment)(header =>
                            {
                                header.OpenComponent<TabHeader>(18);
                                header.AddAttribute(19, "Text", DialogTitle);
                                header.CloseComponent();
                            }));
                            items.AddAttribute(20, "ContentTemplate", (RenderFragment)(tab =>
                            {
                                // The main employee grid. Its data comes from the SfDataManager
                                // below, not from a DataSource attribute.
                                tab.OpenComponent<SfGrid<Employee>>(21);
                                tab.AddAttribute(22, "ID", "GridEmployeePick");
                                tab.AddAttribute(23, "AllowResizing", true);
                                tab.AddAttribute(24, "ClipMode", ClipMode.EllipsisWithTooltip);
                                tab.AddAttribute(25, "AllowPaging", true);
                                tab.AddAttribute(26, "AllowSorting", true);
                                tab.AddAttribute(27, "AllowFiltering", true);
                                tab.AddAttribute(28, "ChildContent", (RenderFragment)(grid =>
                                {
                                    // The spinner is a child of the grid, so it shows over the
                                    // grid area while IsLoading is true.
                                    grid.OpenComponent<SfSpinner>(29);
                                    grid.AddAttribute(30, "Visible", IsLoading);
                                    grid.CloseComponent();
                                    // The OData v4 adaptor turns the grid's paging, sorting and
                                    // filtering into query options on the request. The $expand
                                    // brings in BusinessUnitNavigation so the business unit column
                                    // has data.
                                    if (IsInitialRender)
                                    {
                                        grid.OpenComponent<SfDataManager>(31);
                                        grid.AddAttribute(32, "Url", GetOdataAddress("odemployees?$expand=businessunitnavigation"));
                                        grid.AddAttribute(33, "Adaptor", Adaptors.ODataV4Adaptor);
                                        grid.CloseComponent();
                                    }
                                    // With the remote adaptor, each page of 10 rows is requested
                                    // separately rather than loading all employees at once.
                                    grid.OpenComponent<GridPageSettings>(34);
                                    grid.AddAttribute(35, "PageSize", 10);
                                    grid.CloseComponent();

                                    grid.OpenComponent<GridEvents<Employee>>(37);
                                    grid.AddAttribute(38, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Employee>>(this, RecordClickHandler));
                                    grid.CloseComponent();

                                    // Rows start out sorted by FullName in ascending order. Users
                                    // can re-sort because AllowSorting is on.
                                    grid.OpenComponent<GridSortSettings>(40);
                                    grid.AddAttribute(41, "ChildContent", (RenderFragment)(sort =>
                                    {
                                        sort.OpenComponent<GridSortColumns>(42);
                                        sort.AddAttribute(43, "ChildContent", (RenderFragment)(sortColumns =>
                                        {
                                            sortColumns.OpenComponent<GridSortColumn>(44);
                                            sortColumns.AddAttribute(45, "Field", "FullName");
                                            sortColumns.AddAttribute(46, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                                            sortColumns.CloseComponent();
                                        }));
                                        sort.CloseComponent();
                                    }));
                                    grid.CloseComponent();

                                    // In OnEnter mode a typed filter value is applied when Enter
                                    // is pressed. Case sensitivity is switched on for the filter
                                    // comparisons.
                                    grid.OpenComponent<GridFilterSettings>(48);
                                    grid.AddAttribute(49, "Mode", FilterBarMode.OnEnter);
                                    grid.AddAttribute(50, "ImmediateModeDelay", 300);
                                    grid.AddAttribute(51, "EnableCaseSensitivity", true);
                                    grid.AddAttribute(52, "ChildContent", (RenderFragment)(filter =>
                                    {
                                        filter.OpenComponent<GridFilterColumns>(53);
                                        filter.AddAttribute(54, "ChildContent", (RenderFragment)(filterColumns =>
                                        {
                                            // Evaluated on every render, so changing the Team
                                            // parameter changes the initial filter columns of the
                                            // next render. The cast boxes the nullable as its bool
                                            // value, since HasValue is true here.
                                            if (Team.HasValue)
                                            {
                                                filterColumns.OpenComponent<GridFilterColumn>(55);
                                                filterColumns.AddAttribute(56, "Field", "IsTeam");
                                                filterColumns.AddAttribute(57, "Operator", Operator.Equal);
                                                filterColumns.AddAttribute(58, "Predicate", "and");
                                                filterColumns.AddAttribute(59, "Value", (object)Team);
                                                filterColumns.CloseComponent();
                                            }
                                        }));
                                        filter.CloseComponent();
                                    }));
                                    grid.CloseComponent();

                                    grid.OpenComponent<GridColumns>(61);
                                    grid.AddAttribute(62, "ChildContent", (RenderFragment)(columns =>
                                    {
                                        // Hidden primary key column. The grid needs it to identify
                                        // rows, and row clicks read ID from RowData.
                                        columns.OpenComponent<GridColumn>(63);
                                        columns.AddAttribute(64, "Field", "ID");
                                        columns.AddAttribute(65, "HeaderText", "ID");
                                        columns.AddAttribute(66, "ShowInColumnChooser", false);
                                        columns.AddAttribute(67, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(68, "Width", "20");
                                        columns.AddAttribute(69, "IsPrimaryKey", true);
                                        columns.AddAttribute(70, "Visible", false);
                                        columns.CloseComponent();

                                        columns.OpenComponent<GridColumn>(72);
                                        columns.AddAttribute(73, "Field", "FullName");
                                        columns.AddAttribute(74, "HeaderText", (string)Loc["Name"]);
                                        columns.AddAttribute(75, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(76, "Width", "150");
                                        columns.AddAttribute(77, "AllowFiltering", true);
                                        // Contains matching means that typing "son" in the filter
                                        // bar matches any name with "son" anywhere in it, not only
                                        // names starting with it.
                                        columns.AddAttribute(78, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                                        columns.CloseComponent();

                                        columns.OpenComponent<GridColumn>(80);
                                        columns.AddAttribute(81, "Field", "JobTitle");
                                        columns.AddAttribute(82, "HeaderText", (string)Loc["Title"]);
                                        columns.AddAttribute(83, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(84, "Width", "120");
                                        columns.AddAttribute(85, "AllowFiltering", true);
                                        columns.AddAttribute(86, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                                        columns.CloseComponent();

                                        columns.OpenComponent<GridColumn>(88);
                                        // A dotted field path into the expanded navigation
                                        // property. It stays empty if the $expand above is
                                        // removed.
                                        columns.AddAttribute(89, "Field", "BusinessUnitNavigation.UnitName");
                                        columns.AddAttribute(90, "HeaderText", (string)Loc["Business Unit"]);
                                        columns.AddAttribute(91, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(92, "Width", "100");
                                        columns.AddAttribute(93, "AllowFiltering", true);
                                        columns.AddAttribute(94, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                                        columns.CloseComponent();

                                        // Hidden but still declared, so the IsTeam filter column
                                        // configured above refers to a real grid column.
                                        columns.OpenComponent<GridColumn>(96);
                                        columns.AddAttribute(97, "Field", "IsTeam");
                                        columns.AddAttribute(98, "HeaderText", (string)Loc["Is Team"]);
                                        columns.AddAttribute(99, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(100, "Width", "100");
                                        columns.AddAttribute(101, "AllowFiltering", true);
                                        columns.AddAttribute(102, "Visible", false);
                                        columns.CloseComponent();
                                    }));
                                    grid.CloseComponent();
                                }));
                                // Captures the SfGrid opened at the start of this tab's content.
                                // The capture must come after the grid's attributes and before
                                // CloseComponent.
                                tab.AddComponentReferenceCapture(103, value => GridEmployeePick = (SfGrid<Employee>)value);
                                tab.CloseComponent();

                                // Uses the same handler as the Clear button on the recent tab, so
                                // both tabs clear the selection in the same way.
                                tab.OpenComponent<SfButton>(105);
                                tab.AddAttribute(106, "IconCss", "oi oi-circle-x");
                                tab.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
                                tab.AddAttribute(108, "ChildContent", (RenderFragment)(button => button.AddContent(109, (string)Loc["Clear"])));
                                tab.CloseComponent();

                                // Closes without a selection, the same as the Close button on the
                                // recent tab.
                                tab.OpenComponent<SfButton>(111);
                                tab.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
                                tab.AddAttribute(113, "ChildContent", (RenderFragment)(button => button.AddContent(114, (string)Loc["Close"])));
                                tab.CloseComponent();
                            }));
                            items.CloseComponent();

                            // recently picked
                            items.OpenComponent<TabItem>(116);
                            // Fixed, localized header for the second tab.
                            items.AddAttribute(117, "ChildContent", (RenderFragment)(header =>
                            {
                                header.OpenComponent<TabHeader>(118);
                                header.AddAttribute(119, "Text", (string)Loc["Recent"]);
                                header.CloseComponent();
                            }));
                            items.AddAttribute(120, "ContentTemplate", (RenderFragment)(tab =>
                            {
                                // The recent grid binds to the in-memory cache from appData
                                // directly. It has no data manager and no paging, so every cached
                                // entry is listed at once.
                                tab.OpenComponent<SfGrid<EmployeeRecent>>(121);
                                tab.AddAttribute(122, "ID", "GridRecentPick");
                                tab.AddAttribute(123, "AllowResizing", true);
                                tab.AddAttribute(124, "ClipMode", ClipMode.EllipsisWithTooltip);
                                tab.AddAttribute(125, "DataSource", appData.EmployeeRecentCache);
                                tab.AddAttribute(126, "AllowSorting", true);
                                tab.AddAttribute(127, "ChildContent", (RenderFragment)(grid =>
                                {
                                    grid.OpenComponent<SfSpinner>(128);
                                    grid.AddAttribute(129, "Visible", IsLoading);
                                    grid.CloseComponent();

                                    grid.OpenComponent<GridEvents<EmployeeRecent>>(131);
                                    grid.AddAttribute(132, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<EmployeeRecent>>(this, RecordRecentClickHandler));
                                    grid.CloseComponent();

                                    // Newest picks come first because rows are sorted by Accessed
                                    // in descending order, even though that column is hidden.
                                    grid.OpenComponent<GridSortSettings>(134);
                                    grid.AddAttribute(135, "ChildContent", (RenderFragment)(sort =>
                                    {
                                        sort.OpenComponent<GridSortColumns>(136);
                                        sort.AddAttribute(137, "ChildContent", (RenderFragment)(sortColumns =>
                                        {
                                            sortColumns.OpenComponent<GridSortColumn>(138);
                                            sortColumns.AddAttribute(139, "Field", "Accessed");
                                            sortColumns.AddAttribute(140, "Direction", Syncfusion.Blazor.Grids.SortDirection.Descending);
                                            sortColumns.CloseComponent();
                                        }));
                                        sort.CloseComponent();
                                    }));
                                    grid.CloseComponent();

                                    grid.OpenComponent<GridFilterSettings>(142);
                                    grid.AddAttribute(143, "EnableCaseSensitivity", true);
                                    grid.AddAttribute(144, "ChildContent", (RenderFragment)(filter =>
                                    {
                                        filter.OpenComponent<GridFilterColumns>(145);
                                        filter.AddAttribute(146, "ChildContent", (RenderFragment)(filterColumns =>
                                        {
                                            // Applies the same team restriction as the employee
                                            // grid, so both tabs offer the same kind of entry when
                                            // Team is set.
                                            if (Team.HasValue)
                                            {
                                                filterColumns.OpenComponent<GridFilterColumn>(147);
                                                filterColumns.AddAttribute(148, "Field", "IsTeam");
                                                filterColumns.AddAttribute(149, "Operator", Operator.Equal);
                                                filterColumns.AddAttribute(150, "Predicate", "and");
                                                filterColumns.AddAttribute(151, "Value", (object)Team);
                                                filterColumns.CloseComponent();
                                            }
                                        }));
                                        filter.CloseComponent();
                                    }));
                                    grid.CloseComponent();

                                    grid.OpenComponent<GridColumns>(153);
                                    grid.AddAttribute(154, "ChildContent", (RenderFragment)(columns =>
                                    {
                                        // Hidden key column. RecordRecentClickHandler reads ID
                                        // from the clicked row.
                                        columns.OpenComponent<GridColumn>(155);
                                        columns.AddAttribute(156, "Field", "ID");
                                        columns.AddAttribute(157, "HeaderText", "ID");
                                        columns.AddAttribute(158, "ShowInColumnChooser", false);
                                        columns.AddAttribute(159, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(160, "Width", "20");
                                        columns.AddAttribute(161, "IsPrimaryKey", true);
                                        columns.AddAttribute(162, "Visible", false);
                                        columns.CloseComponent();

                                        columns.OpenComponent<GridColumn>(164);
                                        columns.AddAttribute(165, "Field", "FullName");
                                        columns.AddAttribute(166, "HeaderText", (string)Loc["Name"]);
                                        columns.AddAttribute(167, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(168, "Width", "300");
                                        columns.CloseComponent();

                                        // Hidden, but kept as a column because the initial sort
                                        // above uses it.
                                        columns.OpenComponent<GridColumn>(170);
                                        columns.AddAttribute(171, "Field", "Accessed");
                                        columns.AddAttribute(172, "HeaderText", "Accessed");
                                        columns.AddAttribute(173, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(174, "Width", "150");
                                        columns.AddAttribute(175, "Visible", false);
                                        columns.CloseComponent();

                                        // Hidden column that the IsTeam filter above refers to.
                                        columns.OpenComponent<GridColumn>(177);
                                        columns.AddAttribute(178, "Field", "IsTeam");
                                        columns.AddAttribute(179, "HeaderText", "IsTeam");
                                        columns.AddAttribute(180, "TextAlign", TextAlign.Left);
                                        columns.AddAttribute(181, "Width", "150");
                                        columns.AddAttribute(182, "Visible", false);
                                        columns.CloseComponent();
                                    }));
                                    grid.CloseComponent();
                                }));
                                // Captures the recent grid after its attributes and before
                                // CloseComponent, in the same way as the employee grid.
                                tab.AddComponentReferenceCapture(183, value => GridRecentPick = (SfGrid<EmployeeRecent>)value);
                                tab.CloseComponent();

                                tab.OpenComponent<SfButton>(185);
                                tab.AddAttribute(186, "IconCss", "oi oi-circle-x");
                                tab.AddAttribute(187, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
                                tab.AddAttribute(188, "ChildContent", (RenderFragment)(button => button.AddContent(189, (string)Loc["Clear"])));
                                tab.CloseComponent();

                                tab.OpenComponent<SfButton>(191);
                                tab.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
                                tab.AddAttribute(193, "ChildContent", (RenderFragment)(button => button.AddContent(194, (string)Loc["Close"])));
                                tab.CloseComponent();
                            }));
                            items.CloseComponent();
                        }));
                        tabs.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();

                // Wires the dialog's backdrop click to OverlayClick. It is placed inside the
                // dialog's child content so the dialog picks up the event registration.
                dialog.OpenComponent<DialogEvents>(196);
                dialog.AddAttribute(197, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialog.CloseComponent();
            }));
            // Captures the SfDialog opened at the start of BuildRenderTree. It is placed after all
            // of its attributes and child content and before CloseComponent.
            builder.AddComponentReferenceCapture(198, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }
    }
}
