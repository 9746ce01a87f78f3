/*
 * Renders a text box showing InfoText beside a drop-down button that opens a modal dialog holding
 * a Syncfusion grid of active info tags loaded over OData. Clicking a grid row raises
 * InfoTextChanged with that row's Text, then DataChanged, then closes the dialog. The Clear button
 * does the same with null. ShowPickDialog decides whether the dialog is visible. IsInitialRender
 * keeps the grid from getting a data source until the button has been clicked once. The text box
 * only displays InfoText; the value changes only through the pick and clear callbacks.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SELVANO.Client.Services;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// All markup is built in code in BuildRenderTree, so each change to a field takes effect on
    /// the next render of this component.
    /// </summary>
    public class InfoPickActivityField : ComponentBase
    {
        #region INJECT
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] AppData appData { get; set; }
        #endregion

        [Parameter]
        public string InfoText { get; set; }
        [Parameter]
        public EventCallback<string> InfoTextChanged { get; set; }

        /// <summary>
        /// Raised with no payload after InfoTextChanged has been awaited, so by then the parent
        /// already holds the new text.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }

        /// <summary>
        /// Filled by the reference captures in BuildRenderTree, so they stay null until the first
        /// render completes.
        /// </summary>
        private SfTextBox InfoPick { get; set; }
        private SfDialog PickDlg { get; set; }

        /// <summary>
        /// Fed to the dialog's Visible attribute. The button sets it to true; clear, close, row
        /// click and overlay click set it to false. VisibleChanged writes back any change made by
        /// the dialog itself.
        /// </summary>
        public bool ShowPickDialog { get; set; }
        /// <summary>
        /// The "type" value of "button" keeps the button from submitting an enclosing form. The
        /// 31px width matches the calc(100% - 31px) left for the text box, so both fit on one line.
        /// </summary>
        Dictionary<string, object> BtnAttributes { get; set; } = new Dictionary<string, object>()
        {
            {"type", "button"},
            {"style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px"},
        };

        private SfGrid<SELVANO.Shared.Models.InfoPickActivity> GridInfoPick;
        /// <summary>
        /// A single instance is reused on every render, so the grid receives the same IsActive =
        /// true filter object each time instead of a new query.
        /// </summary>
        private readonly Query ActiveQuery = new Query().Where("IsActive", "equal", true);

        /// <summary>
        /// Starts false and is set to true on the first button click, and nothing resets it. While
        /// it is false the grid gets no SfDataManager, so no OData request is sent before the
        /// dialog has been opened.
        /// </summary>
        bool IsInitialRender { get; set; }
        bool IsInitialized { get; set; }

        /// <summary>
        /// IsInitialized ends as true once the framework has initialized the component.
        /// </summary>
        protected override void OnInitialized()
        {
            IsInitialized = false;
            IsInitialized = true;
        }

        /// <summary>
        /// Both flags are set before the event callback triggers a re-render. That render then adds
        /// the data manager and shows the dialog.
        /// </summary>
        private void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            ShowPickDialog = true;
        }

        /// <summary>
        /// Passing null clears the bound value in the parent. The dialog closes only after both
        /// parent callbacks have finished.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await InfoTextChanged.InvokeAsync(null);
            await DataChanged.InvokeAsync();
            ShowPickDialog = false;
        }

        private void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// Only the row's Text is passed on; the hidden ID column is not sent to the parent.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<SELVANO.Shared.Models.InfoPickActivity> args)
        {
            await InfoTextChanged.InvokeAsync(args.RowData.Text);
            await DataChanged.InvokeAsync();
            ShowPickDialog = false;
        }

        /// <summary>
        /// Because the dialog is modal, a click on the dimmed background closes it without changing
        /// the value.
        /// </summary>
        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// The address is joined without a separator, so it depends on BaseAddress ending in "/";
        /// the relative path is then appended right after that slash.
        /// </summary>
        string GetOdataAddress()
        {
            // The grid query keeps only active tags; paging, sorting and column filters are
            // added by the ODataV4 adaptor as further query options on top of this address.
            return Http.BaseAddress.AbsoluteUri + $"odata/odinfopickactivities";
        }

        /// <summary>
        /// The numbers given to each builder call identify positions in the render tree for
        /// diffing. They are fixed literals, and each appears only once in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Text box with drop-down button
            builder.OpenElement(0, "div");
            // This outer div holds the text box wrapper and the button. It is closed only after
            // the button.
            builder.AddAttribute(1, "id", "companyField");
            builder.AddAttribute(2, "style", "width: 100%;");

            // Floated left and narrowed by the button's width, so the button sits to its right.
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "width: calc(100% - 31px); float: left;");
            builder.OpenComponent<SfTextBox>(5);
            // One-way binding: no change handler is attached, so typing in the box does not update
            // InfoText.
            builder.AddAttribute(6, "Value", InfoText);
            builder.AddAttribute(7, "Placeholder", Loc["Infotag"].Value);
            builder.AddAttribute(8, "Width", "100%");
            builder.AddComponentReferenceCapture(9, value => InfoPick = (SfTextBox)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(10, "\n    ");
            builder.OpenComponent<SfButton>(11);
            builder.AddAttribute(12, "IconCss", "e-icons e-chevron-down");
            // Clicking runs onButtonClick, which opens the dialog.
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(14, "HtmlAttributes", BtnAttributes);
            builder.AddAttribute(15, "CssClass", "e-outline");
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(16, "\n");
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(17);
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\n\n\n");

            // Pick dialog
            builder.OpenComponent<SfDialog>(19);
            builder.AddAttribute(20, "Width", "500px");
            builder.AddAttribute(21, "MinHeight", "600px");
            builder.AddAttribute(22, "AllowDragging", true);
            builder.AddAttribute(23, "IsModal", true);
            // Visible reads ShowPickDialog on each render. VisibleChanged keeps the field in step
            // when the dialog closes itself.
            builder.AddAttribute(24, "Visible", ShowPickDialog);
            builder.AddAttribute(25, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(27);
                dialog.AddAttribute(28, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(29, Loc["SelectInfotag"].Value);
                }));
                dialog.AddAttribute(30, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfGrid<SELVANO.Shared.Models.InfoPickActivity>>(31);
                    content.AddAttribute(32, "ID", "GridInfoPick");
                    content.AddAttribute(33, "RowHeight", 24d);
                    content.AddAttribute(34, "GridLines", GridLine.Both);
                    content.AddAttribute(35, "ClipMode", ClipMode.EllipsisWithTooltip);
                    content.AddAttribute(36, "AllowResizing", true);
                    content.AddAttribute(37, "AllowPaging", true);
                    content.AddAttribute(38, "AllowFiltering", true);
                    content.AddAttribute(39, "AllowSorting", true);
                    // Applied alongside the data manager, so every request the grid sends also
                    // filters on IsActive equal to true.
                    content.AddAttribute(96, "Query", ActiveQuery);
                    content.AddAttribute(40, "ChildContent", (RenderFragment)(grid =>
                    {
                        // When this is false, the grid renders without a data source.
                        if (IsInitialRender)
                        {
                            grid.OpenComponent<SfDataManager>(41);
                            grid.AddAttribute(42, "Url", GetOdataAddress());
                            grid.AddAttribute(43, "Adaptor", Adaptors.ODataV4Adaptor);
                            grid.CloseComponent();
                        }

                        // Pages hold 20 rows, so each OData request asks for at most one page.
                        grid.OpenComponent<GridPageSettings>(44);
                        grid.AddAttribute(45, "PageSize", 20);
                        grid.CloseComponent();

                        grid.AddMarkupContent(46, "\n                ");
                        // Any row click picks that record; no separate confirm step exists.
                        grid.OpenComponent<GridEvents<SELVANO.Shared.Models.InfoPickActivity>>(47);
                        grid.AddAttribute(48, "OnRecordClick",
                            EventCallback.Factory.Create<RecordClickEventArgs<SELVANO.Shared.Models.InfoPickActivity>>(this, RecordClickHandler));
                        grid.CloseComponent();

                        grid.AddMarkupContent(49, "\n                ");
                        // The grid is initially sorted by Text in ascending order.
                        grid.OpenComponent<GridSortSettings>(50);
                        grid.AddAttribute(51, "ChildContent", (RenderFragment)(sortSettings =>
                        {
                            sortSettings.OpenComponent<GridSortColumns>(52);
                            sortSettings.AddAttribute(53, "ChildContent", (RenderFragment)(sortColumns =>
                            {
                                sortColumns.OpenComponent<GridSortColumn>(54);
                                sortColumns.AddAttribute(55, "Field", "Text");
                                sortColumns.AddAttribute(56, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                                sortColumns.CloseComponent();
                            }));
                            sortSettings.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.AddMarkupContent(57, "\n                ");
                        // The filter bar applies the filter 300 ms after typing stops. Case
                        // sensitivity is enabled, so the case of letters in the filter text
                        // counts.
                        grid.OpenComponent<GridFilterSettings>(58);
                        grid.AddAttribute(59, "Mode", FilterBarMode.Immediate);
                        grid.AddAttribute(60, "ImmediateModeDelay", 300);
                        grid.AddAttribute(61, "EnableCaseSensitivity", true);
                        grid.CloseComponent();

                        grid.AddMarkupContent(62, "\n                ");
                        grid.OpenComponent<GridColumns>(63);
                        grid.AddAttribute(64, "ChildContent", (RenderFragment)(columns =>
                        {
                            // The hidden ID column is the primary key, which the grid uses to tell
                            // rows apart. It is kept out of the column chooser.
                            columns.OpenComponent<GridColumn>(65);
                            columns.AddAttribute(66, "Field", "ID");
                            columns.AddAttribute(67, "HeaderText", Loc["ID"].Value);
                            columns.AddAttribute(68, "ShowInColumnChooser", false);
                            columns.AddAttribute(69, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                            columns.AddAttribute(70, "Width", "100");
                            columns.AddAttribute(71, "IsPrimaryKey", true);
                            columns.AddAttribute(72, "Visible", false);
                            columns.CloseComponent();

                            columns.AddMarkupContent(73, "\n                    ");
                            columns.OpenComponent<GridColumn>(74);
                            columns.AddAttribute(75, "Field", "Text");
                            columns.AddAttribute(76, "HeaderText", Loc["Text"].Value);
                            columns.AddAttribute(77, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                            columns.AddAttribute(78, "Width", "300");
                            // Text filters use Contains, so a typed fragment matches anywhere in
                            // the tag text.
                            columns.AddAttribute(79, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.Contains });
                            columns.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    // Stores the grid instance once it has rendered inside the dialog content.
                    content.AddComponentReferenceCapture(80, value => GridInfoPick = (SfGrid<SELVANO.Shared.Models.InfoPickActivity>)value);
                    content.CloseComponent();

                    content.AddMarkupContent(81, "\n            ");
                    content.OpenComponent<SfButton>(82);
                    content.AddAttribute(83, "IconCss", "oi oi-circle-x");
                    // Clears the value and closes the dialog through onClearButtonClick.
                    content.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
                    content.AddAttribute(85, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(86, Loc["Clear"].Value);
                    }));
                    content.CloseComponent();

                    content.AddMarkupContent(87, "\n            ");
                    content.OpenComponent<SfButton>(88);
                    // Closes the dialog without raising any callback, so the bound value stays as
                    // it was.
                    content.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
                    content.AddAttribute(90, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(91, Loc["Close"].Value);
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();

                dialog.AddMarkupContent(92, "\n    ");
                // Routes clicks on the modal overlay to OverlayClick.
                dialog.OpenComponent<DialogEvents>(93);
                dialog.AddAttribute(94, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialog.CloseComponent();
            }));
            // Captures the dialog instance after it renders.
            builder.AddComponentReferenceCapture(95, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }
    }
}
