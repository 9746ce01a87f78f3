/*
 * Renders, without a .razor template, a text field with a drop-down button, plus a modal that
 * holds a Syncfusion grid reading company info rows through an OData v4 data manager. Pressing
 * Enter in the field or clicking the button passes the trimmed text to the JavaScript function
 * updateElementValue for element id Text_filterBarcell, then opens the modal. Clicking a grid row
 * reports that row's Text through InfoTextChanged and DataChanged and closes the modal. Whether
 * the modal shows is held in two string fields, ModalDisplay and ModalClass, which are written
 * into the markup on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Services;



namespace SELVANO.Client.Pages.Selectors
{
    public class InfoPickCompanyField : ComponentBase
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject] HttpClient Http { get; set; }
        [Inject] AppData appData { get; set; }

        [Parameter]
        public string InfoText { get; set; }

        [Parameter]
        public EventCallback<string> InfoTextChanged { get; set; }

        /// <summary>
        /// Raised with no argument after InfoTextChanged when a row is picked or the value is
        /// cleared.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }
        /// <summary>
        /// Last trimmed text sent to JavaScript. It starts null, so opening with a null InfoText
        /// matches it and skips the JavaScript call.
        /// </summary>
        private string previousValue;
        private string rowSelected;
        /// <summary>
        /// Goes into the modal's inline display style. OpenModal sets "block;" and CloseModal sets
        /// "none;", so the style reads "display:block;" or "display:none;".
        /// </summary>
        private string ModalDisplay = "none";
        private string ModalClass = "";
        private SELVANO.Shared.Models.InfoPickCompany Info = new SELVANO.Shared.Models.InfoPickCompany();
        Syncfusion.Blazor.Inputs.SfTextBox? InfoPick { get; set; }
        Syncfusion.Blazor.Popups.SfDialog? PickDlg { get; set; }
        public bool ShowPickDialog { get; set; } = false;
        /// <summary>
        /// Set by the reference capture in BuildRenderTree. The grid is always in the render tree,
        /// so this is set after the first render, before any button can be clicked.
        /// </summary>
        SfGrid<SELVANO.Shared.Models.InfoPickCompany> GridInfoPick { get; set; }
        private Dictionary<string, object> BtnAttributes { get; set; } = new Dictionary<string, object>()
        {
            {"type", "button"},
            {"style",  "margin-left: -4px; width: 31px; height:32px; padding-left:8px"}
        };
        /// <summary>
        /// IsInitialRender is set first so the next render adds the data manager to the grid.
        /// ModalDisplay changes before the 100 ms delay and ModalClass after it. StateHasChanged
        /// then re-renders the modal with both values.
        /// </summary>
        public async Task OpenModal()
        {
            IsInitialRender = true;
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }
        /// <summary>
        /// Runs the reverse order: "show" is removed, then after 250 ms the element is hidden. When
        /// this runs through an EventCallback, such as the close icon, Blazor also renders while
        /// the delay is pending, so the class change shows before display goes to none.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// Gates the SfDataManager inside the grid, so no OData request is made before the modal is
        /// first opened. Nothing shown resets it to false.
        /// </summary>
        private bool IsInitialRender { get; set; }
        private bool IsInitialized { get; set; }


        protected override void OnInitialized()
        {
            IsInitialized = false;

            IsInitialized = true;
        }

        /// <summary>
        /// Does the same as HandleKeyDown on Enter. It is bound to the drop-down arrow button.
        /// </summary>
        private async void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;


            await InvokeAsync(() =>
            {
            });

            // Null stays null. For example, " acme " becomes "acme", and if previousValue is
            // already "acme" the JavaScript call is skipped.
            var currentValue = InfoText?.Trim();

            // Both branches open the modal. Only changed text is pushed through JavaScript.
            if (currentValue != previousValue)
            {
                previousValue = currentValue;
                
                await JSRuntime.InvokeVoidAsync("updateElementValue", "Text_filterBarcell", currentValue);

                await OpenModal();
            }
            else
            {
                await OpenModal();
            }
        }
        /// <summary>
        /// Sends null to the parent, raises DataChanged, then clears the grid filters.
        /// previousValue is not reset. If it held "acme", the next open sees null as a change and
        /// calls JavaScript with null.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await InfoTextChanged.InvokeAsync(null);
            await DataChanged.InvokeAsync();
            await GridInfoPick.ClearFilteringAsync();
        }
        private async void onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
        }

        public async Task RecordClickHandler(RecordClickEventArgs<SELVANO.Shared.Models.InfoPickCompany> args)
        {
            rowSelected = args.RowData.Text;
            await InfoTextChanged.InvokeAsync(args.RowData.Text);
            await DataChanged.InvokeAsync();
            await CloseModal();
        }

        public async Task OverlayClick(Syncfusion.Blazor.Popups.OverlayModalClickEventArgs args)
        {
            await CloseModal();
        }

        /// <summary>
        /// Appends the OData path to AbsoluteUri directly, so BaseAddress must end with a slash for
        /// the path to join correctly. A null BaseAddress throws here.
        /// </summary>
        private string GetOdataAddress()
        {
            return $"{Http.BaseAddress!.AbsoluteUri}odata/odinfopickcompanies";
        }
        /// <summary>
        /// Bound to onkeyup, so it runs when a key is released. Every key except Enter is ignored.
        /// </summary>
        private async Task HandleKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
            {
                await InvokeAsync(() =>
                {
                });

                var currentValue = InfoText?.Trim();

                if (currentValue != previousValue)
                {
                    previousValue = currentValue;

                    await JSRuntime.InvokeVoidAsync("updateElementValue", "Text_filterBarcell", currentValue);

                    await OpenModal();
                }
                else
                {
                    await OpenModal();
                }

            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals. Blazor diffs frames by them, so they must stay
        /// constant per call site and must not be computed at run time. The gaps between them are
        /// allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();

            // Input with the drop-down button
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "companyField");
            builder.AddAttribute(4, "class", "pick-input");
            builder.AddAttribute(5, "style", "width: 100%;");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "form-floating form-floating-outline");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "type", "text");
            builder.AddAttribute(10, "placeholder", Loc["Infotag"].Value);
            builder.AddAttribute(11, "class", "form-control");
            builder.AddAttribute(12, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Hand-written two-way binding. onchange writes InfoText only inside this component
            // and does not invoke InfoTextChanged. Typed text reaches the parent only after a row
            // is picked or the value is cleared. SetUpdatesAttributeName tells the renderer that
            // the element itself changes "value", which keeps the diff in sync with what the user
            // typed.
            builder.AddAttribute(13, "value", BindConverter.FormatValue(InfoText));
            builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, value => InfoText = value, InfoText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "class", "sf-label");
            builder.AddContent(18, Loc["Infotag"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn btn-arrow");
            // The arrow button opens the picker without needing Enter.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(24, "style", "float:right;width:31px;");
            builder.AddMarkupContent(25, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            // Selection modal
            builder.OpenElement(27, "div");
            // ModalClass is spliced in, giving "modal  fade" when closed and "modal show fade"
            // when open.
            builder.AddAttribute(28, "class", $"modal {ModalClass} fade");
            builder.AddAttribute(29, "id", "addNewCCModal");
            builder.AddAttribute(30, "tabindex", "-1");
            builder.AddAttribute(31, "aria-hidden", "true");
            // The modal stays in the DOM at all times, and only this display value hides it.
            builder.AddAttribute(32, "style", $"--bs-modal-width:1000px;display:{ModalDisplay}");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "modal-content p-3 p-md-4");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "modal-body p-md-0");

            builder.OpenElement(39, "button");
            builder.AddAttribute(40, "type", "button");
            builder.AddAttribute(41, "class", "btn-close");
            // The close icon calls CloseModal directly through the Func<Task> overload, ignoring
            // the mouse arguments.
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(43, "aria-label", "Close");
            builder.CloseElement();

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "mb-4");
            builder.OpenElement(47, "h3");
            builder.AddAttribute(48, "class", "mb-2 pb-1");
            builder.AddContent(49, Loc["SelectInfotag"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // The grid is rendered even while the modal is hidden, which is what lets its
            // reference be captured early.
            builder.OpenComponent<SfGrid<SELVANO.Shared.Models.InfoPickCompany>>(51);
            builder.AddAttribute(52, "ID", "GridInfoPick");
            builder.AddAttribute(53, "RowHeight", 24d);
            builder.AddAttribute(54, "GridLines", GridLine.Both);
            builder.AddAttribute(55, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(56, "AllowResizing", true);
            builder.AddAttribute(57, "AllowPaging", true);
            builder.AddAttribute(58, "AllowFiltering", true);
            builder.AddAttribute(59, "AllowSorting", true);
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(grid =>
            {
                // Leaving the data manager out until the first open keeps the hidden grid empty
                // and stops it from querying the endpoint.
                if (IsInitialRender)
                {
                    grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(61);
                    grid.AddAttribute(62, "Url", GetOdataAddress());
                    grid.AddAttribute(63, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }

                // Twenty rows per page. Paging is applied to the OData query.
                grid.OpenComponent<GridPageSettings>(64);
                grid.AddAttribute(65, "PageSize", 20);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<SELVANO.Shared.Models.InfoPickCompany>>(67);
                grid.AddAttribute(68, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<SELVANO.Shared.Models.InfoPickCompany>>(this, RecordClickHandler));
                grid.CloseComponent();

                // Rows are sorted by Text ascending by default.
                grid.OpenComponent<GridSortSettings>(70);
                grid.AddAttribute(71, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(72);
                    sortSettings.AddAttribute(73, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(74);
                        sortColumns.AddAttribute(75, "Field", "Text");
                        sortColumns.AddAttribute(76, "Direction", SortDirection.Ascending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                grid.CloseComponent();

                // Filter-bar input is applied 300 ms after typing stops, and matching is case
                // sensitive.
                grid.OpenComponent<GridFilterSettings>(78);
                grid.AddAttribute(79, "Mode", FilterBarMode.Immediate);
                grid.AddAttribute(80, "ImmediateModeDelay", 300);
                grid.AddAttribute(81, "EnableCaseSensitivity", true);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(83);
                grid.AddAttribute(84, "ChildContent", (RenderFragment)(columns =>
                {
                    // ID is hidden but marked as primary key so the grid can identify rows.
                    columns.OpenComponent<GridColumn>(85);
                    columns.AddAttribute(86, "Field", "ID");
                    columns.AddAttribute(87, "HeaderText", Loc["ID"].Value);
                    columns.AddAttribute(88, "ShowInColumnChooser", false);
                    columns.AddAttribute(89, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(90, "Width", "100");
                    columns.AddAttribute(91, "IsPrimaryKey", true);
                    columns.AddAttribute(92, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(94);
                    columns.AddAttribute(95, "Field", "Text");
                    columns.AddAttribute(96, "HeaderText", Loc["Text"].Value);
                    columns.AddAttribute(97, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(98, "Width", "300");
                    columns.AddAttribute(99, "AllowFiltering", true);
                    // The Text filter uses Contains, so "cm" matches "Acme".
                    columns.AddAttribute(100, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Captures the grid instance so onClearButtonClick can call ClearFilteringAsync on it.
            builder.AddComponentReferenceCapture(101, reference => GridInfoPick = (SfGrid<SELVANO.Shared.Models.InfoPickCompany>)reference);
            builder.CloseComponent();

            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "text-end");
            builder.OpenElement(105, "button");
            builder.AddAttribute(106, "type", "button");
            builder.AddAttribute(107, "class", "btn btn-outline-secondary me-2 mt-2");
            // Clear empties the bound value, and the grid filter along with it.
            builder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(109, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(110, Loc["Clear"].Value);
            builder.CloseElement();
            builder.OpenElement(112, "button");
            builder.AddAttribute(113, "type", "button");
            builder.AddAttribute(114, "class", "btn btn-outline-secondary mt-2");
            // Close has the same effect as the close icon, reached through an async void wrapper.
            builder.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(116, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // These four closes end, in order, the modal body, content, dialog and outer modal
            // div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
