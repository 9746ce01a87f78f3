/*
 * Shows the current InfoText in a floating-label input with a drop-down button that opens a modal
 * Syncfusion dialog listing active InfoPickContact entries loaded from an OData v4 endpoint.
 * Clicking a grid row reports that row's Text through InfoTextChanged, and the Clear button
 * reports null; either then raises DataChanged and hides the dialog. The parent owns the value:
 * this component never assigns InfoText, so the input changes only when the parent passes the new
 * value back down. ShowPickDialog is the one visibility flag; the open button sets it and each
 * close path clears it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Data;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Shared;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// The whole UI is produced in BuildRenderTree, so every element, attribute and sequence number
    /// lives in that one method.
    /// </summary>
    public class InfoPickContactField : ComponentBase
    {
        
        [Inject]  IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]  HttpClient Http  { get; set; }
        [Inject]  AppData appData { get; set; }
        

        [Parameter]
        public string InfoText { get; set; }

        [Parameter]
        public EventCallback<string> InfoTextChanged { get; set; }
        /// <summary>
        /// Carries no value and is raised only after InfoTextChanged has completed, so the parent
        /// already holds the new text when it reacts.
        /// </summary>
        [Parameter] public EventCallback DataChanged { get; set; }

        SfTextBox InfoPick;
        SfDialog PickDlg;
        /// <summary>
        /// Read into the dialog's Visible attribute on each render; VisibleChanged writes back into
        /// it so the flag still matches when the dialog hides itself.
        /// </summary>
        public bool ShowPickDialog { get; set; } = false;
        /// <summary>
        /// Assigned by the grid's reference capture and stays null until the grid has rendered.
        /// </summary>
        SfGrid<InfoPickContact> GridInfoPick;
        /// <summary>
        /// The same instance is handed to the grid on every render; through the OData adaptor it
        /// becomes a filter on IsActive, so inactive entries are excluded by the request itself.
        /// </summary>
        private readonly Query ActiveQuery = new Query().Where("IsActive", "equal", true);

        private bool IsInitialized { get; set; }
        /// <summary>
        /// Gates the SfDataManager: it stays false until the first open, so no OData request is
        /// sent before the user opens the dialog. Nothing resets it, so after the first open the
        /// data manager stays in the tree.
        /// </summary>
        private bool IsInitialRender { get; set; }

        private Dictionary<string, object> BtnAttributes { get; set; } = new Dictionary<string, object>()
        {
            { "type", "button" },
            { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" }
        };

        protected override void OnInitialized()
        {
            IsInitialized = false;
            IsInitialized = true;
        }
        private void onButtonClick(MouseEventArgs args)
        {
            // Both flags are set in the same handler, so the render that follows the click shows
            // the dialog and adds the data manager together.
            IsInitialRender = true;
            ShowPickDialog = true;
        }
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            // Passing null lets the parent clear its value; it is awaited before DataChanged for
            // the same ordering reason as a row pick.
            await InfoTextChanged.InvokeAsync(null);
            await DataChanged.InvokeAsync();
            ShowPickDialog = false;
        }
        private void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }

        public async Task RecordClickHandler(RecordClickEventArgs<InfoPickContact> args)
        {
            // RowData is the clicked record; only its Text goes to the parent, and the hidden ID
            // is not passed on.
            await InfoTextChanged.InvokeAsync(args.RowData.Text);
            await DataChanged.InvokeAsync();
            // The dialog is hidden only after both parent callbacks have finished, so it stays
            // open while they run.
            ShowPickDialog = false;
        }

        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            // Raised when the user clicks the dimmed area outside the modal dialog, which closes
            // the picker without changing the value.
            ShowPickDialog = false;
        }

        /// <summary>
        /// Only active tags are requested, through the grid query. This throws if Http.BaseAddress is null.
        /// </summary>
        string GetOdataAddress() => Http.BaseAddress.AbsoluteUri + "odata/odinfopickcontacts";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer sequence numbers are what the Blazor diff uses to match frames between
            // renders, so changing or reusing them alters how existing elements and components are
            // updated.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "companyField");
            builder.AddAttribute(2, "style", "width: 100%;");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-floating form-floating-outline");
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "text");
            // The value is bound one way with no change handler, so text typed here is not
            // reported to the parent.
            builder.AddAttribute(7, "value", InfoText);
            builder.AddAttribute(8, "placeholder", (string)Loc["Infotag"]);
            builder.AddAttribute(9, "class", "form-control");
            builder.CloseElement();
            builder.OpenElement(11, "label");
            builder.AddAttribute(12, "class", "sf-label");
            builder.AddContent(13, (string)Loc["Infotag"]);
            builder.CloseElement();
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "type", "button");
            builder.AddAttribute(17, "class", "btn btn-arrow");
            // Callbacks created with this component as receiver make it re-render after the
            // handler, which is how the new ShowPickDialog value reaches the dialog.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(19, "style", "float:right;width:31px;");
            builder.AddMarkupContent(20, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(22);
            builder.AddAttribute(23, "Width", "500px");
            builder.AddAttribute(24, "MinHeight", "600px");
            builder.AddAttribute(25, "AllowDragging", true);
            builder.AddAttribute(26, "IsModal", true);
            builder.AddAttribute(27, "Visible", ShowPickDialog);
            // Keeps ShowPickDialog in step when the dialog changes its own visibility, so the next
            // render does not reopen a dialog the user already closed.
            builder.AddAttribute(28, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(30);
                dialog.AddAttribute(31, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(32, (string)Loc["SelectInfotag"]);
                }));
                dialog.AddAttribute(33, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfGrid<InfoPickContact>>(34);
                    content.AddAttribute(35, "ID", "GridInfoPick");
                    content.AddAttribute(36, "RowHeight", 24d);
                    content.AddAttribute(37, "GridLines", GridLine.Both);
                    content.AddAttribute(38, "ClipMode", ClipMode.EllipsisWithTooltip);
                    content.AddAttribute(39, "AllowResizing", true);
                    content.AddAttribute(40, "AllowPaging", true);
                    content.AddAttribute(41, "AllowFiltering", true);
                    content.AddAttribute(42, "AllowSorting", true);
                    // Sent with every grid request and combined with the grid's own paging,
                    // sorting and filtering, so only active entries are ever listed.
                    content.AddAttribute(84, "Query", ActiveQuery);
                    content.AddAttribute(43, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Before the first open the grid has no data source; after it, the data
                        // manager is rendered on every pass.
                        if (IsInitialRender)
                        {
                            grid.OpenComponent<SfDataManager>(44);
                            grid.AddAttribute(45, "Url", GetOdataAddress());
                            // ODataV4Adaptor turns paging, sorting, filtering and the IsActive
                            // query into OData query options, so the server does that work rather
                            // than the client.
                            grid.AddAttribute(46, "Adaptor", Adaptors.ODataV4Adaptor);
                            grid.CloseComponent();
                        }
                        grid.OpenComponent<GridPageSettings>(47);
                        // Each request asks for 20 rows; for example, 45 active entries give three
                        // pages of 20, 20 and 5.
                        grid.AddAttribute(48, "PageSize", 20);
                        grid.CloseComponent();

                        grid.OpenComponent<GridEvents<InfoPickContact>>(50);
                        // The only row interaction: a single click selects the entry and closes
                        // the dialog, with no separate confirm step.
                        grid.AddAttribute(51, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<InfoPickContact>>(this, RecordClickHandler));
                        grid.CloseComponent();

                        grid.OpenComponent<GridSortSettings>(53);
                        grid.AddAttribute(54, "ChildContent", (RenderFragment)(sortSettings =>
                        {
                            sortSettings.OpenComponent<GridSortColumns>(55);
                            sortSettings.AddAttribute(56, "ChildContent", (RenderFragment)(sortColumns =>
                            {
                                sortColumns.OpenComponent<GridSortColumn>(57);
                                // Initial order is ascending by Text; the user can still re-sort
                                // because AllowSorting is on.
                                sortColumns.AddAttribute(58, "Field", "Text");
                                sortColumns.AddAttribute(59, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                                sortColumns.CloseComponent();
                            }));
                            sortSettings.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<GridFilterSettings>(61);
                        // Immediate mode filters while the user types, waiting 300 ms after the
                        // last keystroke before sending the request.
                        grid.AddAttribute(62, "Mode", FilterBarMode.Immediate);
                        grid.AddAttribute(63, "ImmediateModeDelay", 300);
                        // With case sensitivity on, typing "ab" does not match an entry whose text
                        // contains "AB".
                        grid.AddAttribute(64, "EnableCaseSensitivity", true);
                        grid.CloseComponent();

                        grid.OpenComponent<GridColumns>(66);
                        grid.AddAttribute(67, "ChildContent", (RenderFragment)(columns =>
                        {
                            columns.OpenComponent<GridColumn>(68);
                            columns.AddAttribute(69, "Field", "ID");
                            columns.AddAttribute(70, "HeaderText", (string)Loc["ID"]);
                            columns.AddAttribute(71, "ShowInColumnChooser", false);
                            columns.AddAttribute(72, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                            columns.AddAttribute(73, "Width", "100");
                            // ID is the grid's key column but stays hidden and out of the column
                            // chooser, so the user sees and filters only Text.
                            columns.AddAttribute(74, "IsPrimaryKey", true);
                            columns.AddAttribute(75, "Visible", false);
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(77);
                            columns.AddAttribute(78, "Field", "Text");
                            columns.AddAttribute(79, "HeaderText", (string)Loc["Text"]);
                            columns.AddAttribute(80, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                            columns.AddAttribute(81, "Width", "300");
                            // Filtering on Text matches anywhere in the value: "rot" finds both
                            // "Rot" and "Karotte" only where the case also matches, because case
                            // sensitivity is on.
                            columns.AddAttribute(82, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.Contains });
                            columns.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    // Captures the grid instance after it renders; the field is overwritten on
                    // each capture.
                    content.AddComponentReferenceCapture(83, value => GridInfoPick = (SfGrid<InfoPickContact>)value);
                    content.CloseComponent();

                    content.OpenComponent<SfButton>(85);
                    content.AddAttribute(86, "IconCss", "oi oi-circle-x");
                    // Clear reports null to the parent rather than an empty string.
                    content.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
                    content.AddAttribute(88, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(89, (string)Loc["Clear"]);
                    }));
                    content.CloseComponent();

                    content.OpenComponent<SfButton>(91);
                    content.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
                    content.AddAttribute(93, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(94, (string)Loc["Close"]);
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogEvents>(96);
                // Routes a click on the modal overlay to OverlayClick, which hides the dialog.
                dialog.AddAttribute(97, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialog.CloseComponent();
            }));
            // Holds the dialog instance; visibility is still controlled through ShowPickDialog,
            // not through this reference.
            builder.AddComponentReferenceCapture(98, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }

    }
}
