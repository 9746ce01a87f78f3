/*
 * Shows a text input with a drop-down button that opens a modal holding a paged, sortable and
 * filterable Syncfusion grid of price lists, fetched over OData, and reports the chosen price list
 * ID to the parent through PricelistIdChanged. BuildRenderTree builds the whole markup by hand
 * from a few fields: DisplayPricelistName, ModalDisplay, ModalClass and IsInitialRender. The event
 * handlers change these fields, and the next render reads them. Typing text or clicking the arrow
 * opens the modal, and a row click, Clear or Close closes it again. The selected ID goes out
 * through the callback, while DisplayPricelistName holds only the text shown in the input.
 */
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// This component is for showing the PricelistPick dropdown along with a grid for the selector
    /// </summary>
    public class PricelistPick : ComponentBase
    {

        /// <summary>
        /// The label name for the dropdown
        /// </summary>
        [Parameter]
        public string LabelName { get; set; } = string.Empty;
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        private string pricelistString { get; set; } = "pricelist";

        [Inject]
        private HttpClient Http { get; set; }
        [Parameter]
        public string PricelistName { get; set; }
        private SfTextBox pricelistPick { get; set; }

        private SfDialog PickDlg { get; set; }
        public bool ShowPickDialog { get; set; }

        [Parameter]
        public bool ShowClosedAsWell { get; set; }

        /// <summary>
        /// Bound together with PricelistIdChanged, so a parent can use two-way binding on the
        /// selected price list ID.
        /// </summary>
        [Parameter]
        public Guid? PricelistId { get; set; }
        [Inject]
        private AppData appData { get; set; }

        private SfGrid<Pricelist> GridPricelistPick { get; set; }
        /// <summary>
        /// Sent to the grid as its Query when ShowClosedAsWell is false, so only rows with Active
        /// equal to true are requested. The same instance is reused on every render.
        /// </summary>
        private readonly Query ActiveQuery = new Query().Where("Active", "equal", true);
        /// <summary>
        /// Empty query used when ShowClosedAsWell is true, so the grid adds no filter of its own.
        /// </summary>
        private readonly Query AllQuery = new Query();

        [Parameter]
        public string Currency { get; set; }
        [Parameter]
        public EventCallback<Guid?> PricelistIdChanged { get; set; }

        /// <summary>
        /// CSS display value appended to the modal's style attribute. It starts as "none", so the
        /// modal stays hidden until OpenModal runs.
        /// </summary>
        private string ModalDisplay = "none";
        /// <summary>
        /// Either empty or "show", inserted between "modal" and "fade" in the modal's class list.
        /// </summary>
        private string ModalClass = "";

        Dictionary<string, object> btnAttributes = new Dictionary<string, object>()
        {
            { "type", "button" },
            { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" }
         };

        /// <summary>
        /// Stores the new value in the local parameter before notifying the parent, so this
        /// instance sees it even before the parent passes it back in.
        /// </summary>
        private async Task HandlePricelistIdChanged(Guid newValue)
        {
            PricelistId = newValue;
            await PricelistIdChanged.InvokeAsync(newValue);
        }

        /// <summary>
        /// Opens the modal in two steps. The element is first made displayed, and "show" is added
        /// 100 ms later, so the Bootstrap fade transition runs instead of being skipped while the
        /// element is still hidden.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            // Forces the second step to render even when a parent calls OpenModal directly rather
            // than through an event handler.
            StateHasChanged();
        }
        /// <summary>
        /// The reverse order of OpenModal. "show" is removed first so the fade-out can play during
        /// the 250 ms wait, and only then is the element hidden.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }


        /// <summary>
        /// Stays false until the user first types or clicks the arrow. Until then no SfDataManager
        /// is rendered, so the grid loads no data before the picker is opened. Nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool IsInitialRender {  get; set; }
        private string DisplayPricelistName { get; set; }

        /// <summary>
        /// Runs once per instance, so the name is copied from the parameter only at start. Later
        /// changes to PricelistName do not reach the input unless SetDisplayName is called.
        /// </summary>
        protected override void OnInitialized()
        {
            DisplayPricelistName = PricelistName;
        }
        private async Task OnInput(ChangeEventArgs args)
        {
            // An emptied input clears the selection: the parent receives null and the text is
            // reset without opening the modal. Any other input opens the modal, and the typed text
            // is not passed to the grid.
            if (args.Value.ToString() == "")
                    {
                await PricelistIdChanged.InvokeAsync(null);
                DisplayPricelistName = "";
            }
            else
            {
                IsInitialRender = true;
                await OpenModal();
            }
        }

        private async Task onButtonClick(MouseEventArgs args)
        {
            // Turning IsInitialRender on before opening adds the data manager on the next render,
            // which starts the first grid fetch.
            IsInitialRender = true;
            await OpenModal();
        }

        /// <summary>
        /// Clears the selection the same way as emptying the input, then closes the modal.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await PricelistIdChanged.InvokeAsync(null);
            DisplayPricelistName = "";
            await CloseModal();
        }

        private async Task onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
        }

        /// <summary>
        /// The row's Identifier becomes the input text and its ID goes to the parent. PricelistId
        /// itself changes only when the parent passes it back in as a parameter.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Pricelist> args)
        {      
            DisplayPricelistName = args.RowData.Identifier;
            await PricelistIdChanged.InvokeAsync(args.RowData.ID);
            await CloseModal();
        }

        /// <summary>
        /// Calls OpenModal, so a click on the overlay leaves the picker open instead of dismissing
        /// it.
        /// </summary>
        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await OpenModal();
        }

        public string GetOdataAddress()
        {
            // Without ShowClosedAsWell, the grid query requests only active price lists. The path
            // is appended to BaseAddress as it is, so BaseAddress must be set and should end with a
            // slash.
            return Http.BaseAddress.AbsoluteUri +
               $"odata/odpricelists?$expand=companynavigation,currencynavigation";
        }
        /// <summary>
        /// Lets a parent replace the shown text after initialization, for example once the name for
        /// a preselected ID is known.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayPricelistName = name;
        }

        /// <summary>
        /// The sequence numbers are fixed literals for each call site, so the renderer can match
        /// frames between renders. They must not be computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();

            // Input field with the drop-down button
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "companyField");
            builder.AddAttribute(4, "class", "pick-input");
            builder.AddAttribute(5, "style", "width: 100%;");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "form-floating form-floating-outline");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "id", "pricelistnameid");
            builder.AddAttribute(10, "type", "text");
            // One-way binding: the input shows DisplayPricelistName, and typing changes it only
            // through OnInput.
            builder.AddAttribute(11, "value", DisplayPricelistName);
            builder.AddAttribute(12, "placeholder", LabelName);
            builder.AddAttribute(13, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(14, "class", "form-control");
            builder.CloseElement();
            // The label is rendered only when LabelName is set. The same text is also used as the
            // placeholder.
            if (!string.IsNullOrEmpty(LabelName))
            {
                builder.OpenElement(15, "label");
                builder.AddAttribute(16, "class", "control-label control-label-narrow");
                builder.AddContent(17, LabelName);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "btn btn-arrow");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(23, "style", "width:31px;");
            builder.AddMarkupContent(24, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            // Modal dialog with the price list grid
            builder.OpenElement(26, "div");
            // Gives "modal show fade" while open and "modal  fade" while closed.
            builder.AddAttribute(27, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(28, "id", "addNewCCModal");
            builder.AddAttribute(29, "tabindex", "-1");
            builder.AddAttribute(30, "aria-hidden", "true");
            // After OpenModal this ends in "display:block;". Before the first open it ends in
            // "display:none".
            builder.AddAttribute(31, "style", "--bs-modal-width:800px;height:auto;display:" + ModalDisplay);

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "modal-content p-3 p-md-4");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "modal-header");
            builder.OpenElement(38, "h4");
            builder.AddAttribute(39, "class", "modal-title");
            builder.AddAttribute(40, "id", "backDropModalTitle");
            builder.AddContent(41, Loc["PriceLists"].Value);
            builder.CloseElement();
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "type", "button");
            builder.AddAttribute(45, "class", "btn-close");
            // Uses the parameterless CloseModal as the click handler, so the header close button
            // does the same as the Close button below the grid.
            builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(47, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "modal-body");

            builder.OpenComponent<SfGrid<Pricelist>>(51);
            builder.AddAttribute(52, "ID", "GridPricelistPick");
            builder.AddAttribute(53, "AllowResizing", true);
            builder.AddAttribute(54, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(55, "AllowPaging", true);
            builder.AddAttribute(56, "AllowSorting", true);
            builder.AddAttribute(57, "AllowFiltering", true);
            // Chooses between the two prebuilt queries on each render, based on ShowClosedAsWell.
            builder.AddAttribute(126, "Query", ShowClosedAsWell ? AllQuery : ActiveQuery);
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Until the first open the grid has no data source, so it renders empty and makes
                // no request.
                if (IsInitialRender)
                {
                    gridContent.OpenComponent<SfDataManager>(59);
                    // The Url and the grid query are read on every render, so a change to
                    // ShowClosedAsWell takes effect the next time the component renders.
                    gridContent.AddAttribute(60, "Url", GetOdataAddress());
                    // The OData v4 adaptor turns the grid's paging, sorting and filtering into
                    // query options on the URL from GetOdataAddress.
                    gridContent.AddAttribute(61, "Adaptor", Adaptors.ODataV4Adaptor);
                    gridContent.CloseComponent();
                }

                // With paging enabled, each request asks for a page of 10 rows.
                gridContent.OpenComponent<GridPageSettings>(62);
                gridContent.AddAttribute(63, "PageSize", 10);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<Pricelist>>(65);
                gridContent.AddAttribute(66, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Pricelist>>(this, RecordClickHandler));
                gridContent.CloseComponent();

                // Initial sort by Identifier ascending. Users can still re-sort by other columns
                // because sorting is allowed.
                gridContent.OpenComponent<GridSortSettings>(68);
                gridContent.AddAttribute(69, "ChildContent", (RenderFragment)(sortSettings =>
                {
                    sortSettings.OpenComponent<GridSortColumns>(70);
                    sortSettings.AddAttribute(71, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(72);
                        sortColumns.AddAttribute(73, "Field", "Identifier");
                        sortColumns.AddAttribute(74, "Direction", SortDirection.Ascending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridFilterSettings>(76);
                // Filtering starts only when Enter is pressed in a filter bar cell, and matching
                // is case-sensitive.
                gridContent.AddAttribute(77, "Mode", FilterBarMode.OnEnter);
                gridContent.AddAttribute(78, "ImmediateModeDelay", 300);
                gridContent.AddAttribute(79, "EnableCaseSensitivity", true);
                gridContent.AddAttribute(80, "ChildContent", (RenderFragment)(filterSettings =>
                {
                    filterSettings.OpenComponent<GridFilterColumns>(81);
                    filterSettings.CloseComponent();
                }));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(83);
                gridContent.AddAttribute(84, "ChildContent", (RenderFragment)(columns =>
                {
                    // Hidden key column. IsPrimaryKey lets the grid identify rows, and ID is the
                    // value sent to the parent on a row click.
                    columns.OpenComponent<GridColumn>(85);
                    columns.AddAttribute(86, "Field", "ID");
                    columns.AddAttribute(87, "HeaderText", "ID");
                    columns.AddAttribute(88, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(89, "Width", "20");
                    columns.AddAttribute(90, "IsPrimaryKey", true);
                    columns.AddAttribute(91, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(93);
                    columns.AddAttribute(94, "Field", "Identifier");
                    columns.AddAttribute(95, "HeaderText", Loc["Price List"].Value);
                    columns.AddAttribute(96, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(97, "Width", "100");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(99);
                    columns.AddAttribute(100, "Field", "Description");
                    columns.AddAttribute(101, "HeaderText", Loc["Description"].Value);
                    columns.AddAttribute(102, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(103, "Width", "200");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(105);
                    // Reads the nested currency value. It is filled only because the OData URL
                    // expands currencynavigation.
                    columns.AddAttribute(106, "Field", "CurrencyNavigation.Currency1");
                    columns.AddAttribute(107, "HeaderText", Loc["Currency"].Value);
                    columns.AddAttribute(108, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(109, "Width", "100");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid instance in GridPricelistPick after each render.
            builder.AddComponentReferenceCapture(110, value => GridPricelistPick = (SfGrid<Pricelist>)value);
            builder.CloseComponent();

            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "text-end");
            builder.OpenElement(114, "button");
            builder.AddAttribute(115, "type", "button");
            builder.AddAttribute(116, "class", "btn btn-outline-secondary me-2 mt-2");
            // Clear sends null to the parent, empties the text and closes the modal. Close below
            // only closes it and keeps the current selection.
            builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(118, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(119, Loc["Clear"].Value);
            builder.CloseElement();
            builder.OpenElement(121, "button");
            builder.AddAttribute(122, "type", "button");
            builder.AddAttribute(123, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(125, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Closes the modal-body, modal-content, modal-dialog and outer modal divs, in that
            // order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
