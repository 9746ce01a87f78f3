/*
 * Presents a modal dialog for picking a campaign and reports the choice to the parent through
 * DataChanged. The parent opens it by calling Show. The dialog then renders two tabs: one holds a
 * paged grid that reads campaigns from the server over OData, and the other a grid bound to the
 * recently used campaigns held in the injected AppData. Clicking a row in either grid records that
 * campaign as recent, passes its ID to DataChanged and hides the dialog, while the Clear button
 * passes null instead. The render tree is built by hand, so each helper takes a starting sequence
 * number and claims a fixed block after it.
 */
using System;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client.Resources;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using System.Net.Http;
using System.Net.Http.Json;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// Holds only UI state: ShowPickDialog drives visibility and IsLoading drives the spinners,
    /// while the picked value lives with the parent and in AppData's recent list.
    /// </summary>
    public class CampaignSelectDlg : ComponentBase
    {

        #region Inject

        /// <summary>
        /// When null, no Active filter is added; true or false becomes an initial Equal filter on
        /// the Active column of both grids, read again on every render through RenderActiveFilter.
        /// </summary>
        [Parameter]
        public bool? Active { get; set; }

        /// <summary>
        /// Used as the header text of the first tab, not as a dialog title; no dialog header is set
        /// in this component.
        /// </summary>
        [Parameter]
        public string? DialogTitle { get; set; }

        /// <summary>
        /// Receives the chosen campaign's ID, or null when the user clears the choice; the dialog
        /// hides itself only after the awaited callback completes.
        /// </summary>
        [Parameter]
        public EventCallback<Guid?> DataChanged { get; set; }

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
        [Inject] private HttpClient Http { get; set; } = default!;
        /// <summary>
        /// Supplies the recent-campaign cache shown in the second tab and records each pick through
        /// AddCampaignRecent.
        /// </summary>
        [Inject] private AppData appData { get; set; } = default!;

        #endregion

        #region Variables

        /// <summary>
        /// Bound to the dialog's Visible attribute and written back through VisibleChanged, so the
        /// flag follows the dialog when it closes itself.
        /// </summary>
        public bool ShowPickDialog { get; set; } = false;
        /// <summary>
        /// Gates the OData data manager in the campaign grid; OnInitialized sets it before the
        /// first render, so the manager is present from that render on.
        /// </summary>
        private bool IsInitialRender { get; set; } = false;
        /// <summary>
        /// Shown by the spinner in each grid while a row click is being handled.
        /// </summary>
        private bool IsLoading { get; set; }


        #endregion

        #region Public Methods

        /// <summary>
        /// Called by the parent through a component reference, outside this component's own event
        /// handling, so StateHasChanged is needed to render the dialog open.
        /// </summary>
        public void Show()
        {
            ShowPickDialog = true;
            StateHasChanged();
        }

        #endregion

        #region Lifecycle Methods

        protected override void OnInitialized()
        {
            IsInitialRender = true;
        }


        #endregion


        #region Private Methods

        /// <summary>
        /// Appends the relative path to the HttpClient base address as is, so that address must end
        /// with a separator; the null-forgiving operator means an unset base address throws here
        /// during render.
        /// </summary>
        private string GetOdataAddress()
        {
            return Http.BaseAddress!.AbsoluteUri + "odata/odcampaigns";
        }

        /// <summary>
        /// Only hides the dialog; the parent is not notified and keeps its previous value.
        /// </summary>
        private void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// Awaits the parent's handling of the null before hiding, so the parent has processed the
        /// cleared value by the time the dialog closes.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await DataChanged.InvokeAsync(null);
            ShowPickDialog = false;
        }

        /// <summary>
        /// Stores the row in the recent list first, so the Recent tab shows it next time, then
        /// hands its ID to the parent and closes. Campaign exposes its key as ID, which the hidden
        /// key column also names.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Campaign> args)
        {
            IsLoading = true;
            appData.AddCampaignRecent(args.RowData.ID, args.RowData.Subject!, args.RowData.Active);
            await DataChanged.InvokeAsync(args.RowData.ID);
            IsLoading = false;
            ShowPickDialog = false;
        }

        /// <summary>
        /// Same flow for the Recent tab: picking a recent row calls AddCampaignRecent again with
        /// that row's own values. CampaignRecent names its key Id, matching this grid's key column.
        /// </summary>
        public async Task RecordRecentClickHandler(RecordClickEventArgs<CampaignRecent> args)
        {
            IsLoading = true;
            appData.AddCampaignRecent(args.RowData.Id, args.RowData.Subject!, args.RowData.Active);
            await DataChanged.InvokeAsync(args.RowData.Id);
            IsLoading = false;
            ShowPickDialog = false;
        }

        //Close the dialog, when overlay(dimmed section) is clicked.
        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            ShowPickDialog = false;
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Builds a 500px wide, draggable modal SfDialog whose only content is the tab control.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "500px");
            builder.AddAttribute(2, "MinHeight", "600px");
            builder.AddAttribute(3, "AllowDragging", true);
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "Visible", ShowPickDialog);
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
            // Inside the dialog content, DialogTemplates takes sequences 0 and 1 and DialogEvents
            // takes 2 and 3; the events block routes overlay clicks to OverlayClick.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfTab>(0);
                    content.AddAttribute(1, "Height", "550px");
                    content.AddAttribute(2, "ShowCloseButton", false);
                    content.AddAttribute(3, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<TabItems>(0);
                        tab.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
                        {
                            // Each tab item claims three sequences from its start, so the first
                            // uses 0 to 2 and the second starts at 10.
                            RenderTabItem(items, 0, DialogTitle, RenderCampaignGrid);
                            RenderTabItem(items, 10, Loc["Recent"], RenderRecentGrid);
                        }));
                        tab.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogEvents>(2);
                dialog.AddAttribute(3, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one TabItem with a text header and the given content fragment; it claims
        /// sequence to sequence+2 in the caller's builder, while the header fragment numbers its
        /// own frames from 0.
        /// </summary>
        private static void RenderTabItem(RenderTreeBuilder builder, int sequence, string? headerText, RenderFragment contentTemplate)
        {
            builder.OpenComponent<TabItem>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<TabHeader>(0);
                item.AddAttribute(1, "Text", headerText);
                item.CloseComponent();
            }));
            builder.AddAttribute(sequence + 2, "ContentTemplate", contentTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the campaign grid followed by the Clear and Close buttons in the same tab.
        /// Inside the grid the blocks claim 0-1 spinner, 2-4 data manager, 5-6 paging, 7-8 events,
        /// 9-10 sort, 11-15 filter settings and 16-17 columns, so an added attribute must shift
        /// every later number.
        /// </summary>
        private void RenderCampaignGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Campaign>>(0);
            builder.AddAttribute(1, "ID", "GridCampaignPick");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(4, "AllowPaging", true);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfSpinner>(0);
                grid.AddAttribute(1, "Visible", IsLoading);
                grid.CloseComponent();

                // This grid sets no DataSource, so its rows come only from this data manager.
                if (IsInitialRender)
                {
                    grid.OpenComponent<SfDataManager>(2);
                    grid.AddAttribute(3, "Url", GetOdataAddress());
                    // ODataV4Adaptor turns the grid's paging, sorting and filtering into OData
                    // query options, so the server does that work and returns one page of ten rows
                    // at a time.
                    grid.AddAttribute(4, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }

                grid.OpenComponent<GridPageSettings>(5);
                grid.AddAttribute(6, "PageSize", 10);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<Campaign>>(7);
                grid.AddAttribute(8, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Campaign>>(this, RecordClickHandler));
                grid.CloseComponent();

                RenderSortBySubject(grid, 9);

                grid.OpenComponent<GridFilterSettings>(11);
                // Filter bar values are applied when the user presses Enter. Filtering is
                // case-sensitive and Subject matches with Contains, so part of a subject finds a
                // row only when the case also matches.
                grid.AddAttribute(12, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(13, "ImmediateModeDelay", 300);
                grid.AddAttribute(14, "EnableCaseSensitivity", true);
                // The same RenderActiveFilter fragment is passed to both grids, so the Active
                // preset is identical in each tab.
                grid.AddAttribute(15, "ChildContent", (RenderFragment)RenderActiveFilter);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(16);
                grid.AddAttribute(17, "ChildContent", (RenderFragment)(columns =>
                {
                    // The hidden ID column is the grid's primary key; its Field must match the
                    // Campaign property name ID, and it is kept out of the column chooser.
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Field", "ID");
                    columns.AddAttribute(2, "HeaderText", "ID");
                    columns.AddAttribute(3, "ShowInColumnChooser", false);
                    columns.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(5, "Width", "20");
                    columns.AddAttribute(6, "IsPrimaryKey", true);
                    columns.AddAttribute(7, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(8);
                    columns.AddAttribute(9, "Field", "Subject");
                    columns.AddAttribute(10, "HeaderText", Loc["Subject"].Value);
                    columns.AddAttribute(11, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(12, "Width", "150");
                    columns.AddAttribute(13, "AllowFiltering", true);
                    columns.AddAttribute(14, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    // Active is hidden but stays filterable, which lets the preset Active filter
                    // apply to a column the user never sees.
                    columns.OpenComponent<GridColumn>(15);
                    columns.AddAttribute(16, "Field", "Active");
                    columns.AddAttribute(17, "HeaderText", Loc["Active"].Value);
                    columns.AddAttribute(18, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(19, "Width", "100");
                    columns.AddAttribute(20, "AllowFiltering", true);
                    columns.AddAttribute(21, "Visible", false);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            RenderDialogButtons(builder, 8);
        }

        /// <summary>
        /// Renders the recent grid from appData.CampaignRecentCache in memory and without paging,
        /// so every cached entry is listed, sorted and filtered in the client. It uses the same
        /// sort and Active filter helpers as the campaign grid, at different sequence starts.
        /// </summary>
        private void RenderRecentGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<CampaignRecent>>(0);
            builder.AddAttribute(1, "ID", "GridRecentPick");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(4, "DataSource", appData.CampaignRecentCache);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfSpinner>(0);
                grid.AddAttribute(1, "Visible", IsLoading);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<CampaignRecent>>(2);
                grid.AddAttribute(3, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<CampaignRecent>>(this, RecordRecentClickHandler));
                grid.CloseComponent();

                RenderSortBySubject(grid, 4);

                grid.OpenComponent<GridFilterSettings>(6);
                // No filter mode or Contains operator is set here, unlike the campaign grid, so
                // the grid's defaults apply to this tab.
                grid.AddAttribute(7, "EnableCaseSensitivity", true);
                grid.AddAttribute(8, "ChildContent", (RenderFragment)RenderActiveFilter);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(9);
                grid.AddAttribute(10, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(0);
                    // Field is Id here to match CampaignRecent, whereas the campaign grid uses ID.
                    columns.AddAttribute(1, "Field", "Id");
                    columns.AddAttribute(2, "HeaderText", "ID");
                    columns.AddAttribute(3, "ShowInColumnChooser", false);
                    columns.AddAttribute(4, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(5, "Width", "20");
                    columns.AddAttribute(6, "IsPrimaryKey", true);
                    columns.AddAttribute(7, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(8);
                    columns.AddAttribute(9, "Field", "Subject");
                    columns.AddAttribute(10, "HeaderText", Loc["Subject"].Value);
                    columns.AddAttribute(11, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(12, "Width", "120");
                    columns.CloseComponent();

                    // Accessed appears only in this tab, but the initial sort is still by Subject,
                    // not by Accessed.
                    columns.OpenComponent<GridColumn>(13);
                    columns.AddAttribute(14, "Field", "Accessed");
                    columns.AddAttribute(15, "HeaderText", Loc["Accessed"].Value);
                    columns.AddAttribute(16, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(17, "Width", "150");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(18);
                    columns.AddAttribute(19, "Field", "Active");
                    columns.AddAttribute(20, "HeaderText", Loc["Active"].Value);
                    columns.AddAttribute(21, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(22, "Width", "100");
                    columns.AddAttribute(23, "Visible", false);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            // Sequence 8 follows the recent grid, which took 0 to 7, so the buttons take 8 to 14;
            // any attribute added to the grid must move this start.
            RenderDialogButtons(builder, 8);
        }

        /// <summary>
        /// Adds the initial ascending sort on Subject. It claims sequence and sequence+1, so
        /// callers leave two numbers before the next block.
        /// </summary>
        private static void RenderSortBySubject(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<GridSortSettings>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(sort =>
            {
                sort.OpenComponent<GridSortColumns>(0);
                sort.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns =>
                {
                    sortColumns.OpenComponent<GridSortColumn>(0);
                    sortColumns.AddAttribute(1, "Field", "Subject");
                    sortColumns.AddAttribute(2, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                    sortColumns.CloseComponent();
                }));
                sort.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// When Active is null, the GridFilterColumns block is left empty; otherwise it holds one
        /// Equal predicate on Active. For example, Active = false starts both grids showing only
        /// inactive campaigns. The cast boxes the underlying bool, since HasValue was checked.
        /// </summary>
        private void RenderActiveFilter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridFilterColumns>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(filterColumns =>
            {
                if (Active.HasValue)
                {
                    filterColumns.OpenComponent<GridFilterColumn>(0);
                    filterColumns.AddAttribute(1, "Field", "Active");
                    filterColumns.AddAttribute(2, "Operator", Operator.Equal);
                    filterColumns.AddAttribute(3, "Predicate", "and");
                    filterColumns.AddAttribute(4, "Value", (object)Active);
                    filterColumns.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds Clear and Close after the grid in the same tab, claiming sequence to sequence+6.
        /// Clear carries an icon and notifies the parent with null, while Close only hides. The
        /// text fragments number their frames from 0 in their own builders.
        /// </summary>
        private void RenderDialogButtons(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<SfButton>(sequence);
            builder.AddAttribute(sequence + 1, "IconCss", "oi oi-circle-x");
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(text => text.AddContent(0, Loc["Clear"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(sequence + 4);
            builder.AddAttribute(sequence + 5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(text => text.AddContent(0, Loc["Close"].Value)));
            builder.CloseComponent();
        }

        #endregion


    }
}
