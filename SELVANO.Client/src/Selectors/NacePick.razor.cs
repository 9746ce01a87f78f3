/*
 * Shows a Bootstrap-style modal containing a grid of NACELookup rows and hands the row the user
 * clicks to the parent NacesFrame. The modal is opened and closed by changing two string fields,
 * ModalDisplay and ModalClass, which BuildRenderTree writes into the outer div's style and class.
 * The grid pages, sorts and filters through an SfDataManager that queries an OData endpoint under
 * the HttpClient base address. A row click closes the modal and then calls parentFrame.AddNACE, so
 * parentFrame must be set before any row is clicked.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using SELVANO.Client.Pages.Frames;
using SELVANO.Client.Shared;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Selectors
{
    public class NacePick : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private AppData appData { get; set; }
        /// <summary>
        /// Appended after "display:" in the outer div's style, so the initial "none" renders
        /// "display:none" and the modal starts hidden.
        /// </summary>
        private string ModalDisplay = "none";
        /// <summary>
        /// Inserted between "modal " and " fade", so "" gives "modal  fade" and "show" gives "modal
        /// show fade".
        /// </summary>
        private string ModalClass = "";
        private SfDialog PickDlg;
        public bool ShowPickDialog = false;

        [Parameter] public NacesFrame parentFrame { get; set; }
        /// <summary>
        /// Makes the element displayed first and adds "show" 100 ms later, so the class change does
        /// not arrive together with the display change; StateHasChanged at the end renders the
        /// final state.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// Runs in the reverse order of OpenModal: it removes "show" first and waits 250 ms before
        /// hiding the element. When this runs as a click handler, Blazor renders at the first
        /// await, so the class removal reaches the page before the element is hidden.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// Public entry point for other components; it only opens the modal.
        /// </summary>
        public async Task Show()
        {
            await OpenModal();
        }

        protected override void OnInitialized()
        {
            // This is the only place IsInitialRender is assigned in this class, and the grid's
            // data manager is rendered only while it is true.
            IsInitialRender = true;
        }

        private string GetOdataAddress()
        {
            // The segment is appended directly to AbsoluteUri, so a base address ending in "/"
            // yields ".../odata/odnacelookups".
            return Http.BaseAddress.AbsoluteUri + "odata/odnacelookups";
        }

        private async Task onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
        }
        /// <summary>
        /// The modal is closed before the row is handed on; RowData is the clicked NACELookup, and
        /// a null parentFrame would throw here.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<NACELookup> args)
        {
            await CloseModal();
            await parentFrame.AddNACE(args.RowData);
        }
        /// <summary>
        /// Closes the modal the same way the close buttons do and also clears ShowPickDialog.
        /// </summary>
        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await CloseModal();
            ShowPickDialog = false;
        }

        /// <summary>
        /// Hand-written render tree. The sequence numbers are fixed literals that Blazor's diff
        /// uses to match frames between renders, so an edit must keep each one unique and in source
        /// order, including inside the nested fragments.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");

            builder.OpenElement(2, "div");
            // For example, the open modal renders class "modal show fade".
            builder.AddAttribute(3, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(4, "id", "addNewCCModal");
            builder.AddAttribute(5, "tabindex", "-1");
            builder.AddAttribute(6, "aria-hidden", "true");
            // Sets the dialog width through a CSS variable; the display part becomes
            // "display:none" at first and "display:block;" once OpenModal has run.
            builder.AddAttribute(7, "style", "--bs-modal-width:700px;display:" + ModalDisplay);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "modal-content p-3 p-md-4");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-header");
            builder.OpenElement(14, "h4");
            builder.AddAttribute(15, "class", "modal-title");
            builder.AddAttribute(16, "id", "backDropModalTitle");
            builder.AddContent(17, Loc["AddTradeCode"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n                ");
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "btn-close");
            // The header close button binds the parameterless CloseModal directly, while the
            // footer button goes through onCloseButtonClick; both end in the same close sequence.
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(23, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n            ");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "modal-body");

            builder.OpenComponent<SfGrid<NACELookup>>(27);
            builder.AddAttribute(28, "ID", "GridNACEPick");
            builder.AddAttribute(29, "RowHeight", 24d);
            builder.AddAttribute(30, "GridLines", Syncfusion.Blazor.Grids.GridLine.Both);
            builder.AddAttribute(31, "AllowResizing", true);
            builder.AddAttribute(32, "AllowPaging", true);
            builder.AddAttribute(33, "AllowFiltering", true);
            builder.AddAttribute(34, "AllowSorting", true);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // The SfDataManager child, which gives the grid its remote OData source, is
                // emitted only while this flag is true.
                if (IsInitialRender)
                {
                    gridBuilder.OpenComponent<SfDataManager>(36);
                    gridBuilder.AddAttribute(37, "Url", GetOdataAddress());
                    // Uses the OData v4 adaptor, so the grid's paging, sorting and filtering are
                    // sent to the endpoint as query options.
                    gridBuilder.AddAttribute(38, "Adaptor", Adaptors.ODataV4Adaptor);
                    gridBuilder.CloseComponent();
                }

                gridBuilder.OpenComponent<GridPageSettings>(39);
                // Shows 20 rows per page; the sort settings below start the grid ordered by Code
                // ascending.
                gridBuilder.AddAttribute(40, "PageSize", 20);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(41, "\n                    ");

                gridBuilder.OpenComponent<GridEvents<NACELookup>>(42);
                // Wires row clicks to RecordClickHandler, which closes the modal and passes the
                // row to the parent frame.
                gridBuilder.AddAttribute(43, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<NACELookup>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(44, "\n                    ");

                gridBuilder.OpenComponent<GridSortSettings>(45);
                gridBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(sortBuilder =>
                {
                    sortBuilder.OpenComponent<GridSortColumns>(47);
                    sortBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(columnBuilder =>
                    {
                        columnBuilder.OpenComponent<GridSortColumn>(49);
                        columnBuilder.AddAttribute(50, "Field", "Code");
                        columnBuilder.AddAttribute(51, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                        columnBuilder.CloseComponent();
                    }));
                    sortBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(52, "\n                    ");

                gridBuilder.OpenComponent<GridFilterSettings>(53);
                // The filter bar applies a filter 300 ms after typing stops rather than waiting
                // for Enter, and matching is case-sensitive.
                gridBuilder.AddAttribute(54, "Mode", Syncfusion.Blazor.Grids.FilterBarMode.Immediate);
                gridBuilder.AddAttribute(55, "ImmediateModeDelay", 300);
                gridBuilder.AddAttribute(56, "EnableCaseSensitivity", true);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(57, "\n                    ");

                gridBuilder.OpenComponent<GridColumns>(58);
                gridBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(60);
                    columnsBuilder.AddAttribute(61, "Field", "Code");
                    columnsBuilder.AddAttribute(62, "HeaderText", Loc["TradeCode"].Value);
                    columnsBuilder.AddAttribute(63, "ShowInColumnChooser", false);
                    columnsBuilder.AddAttribute(64, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(65, "Width", "100");
                    // Code is the key column, so the grid identifies each row by its Code value.
                    columnsBuilder.AddAttribute(66, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(67, "Visible", true);
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(68, "\n                        ");

                    columnsBuilder.OpenComponent<GridColumn>(69);
                    columnsBuilder.AddAttribute(70, "Field", "Description");
                    columnsBuilder.AddAttribute(71, "HeaderText", Loc["Text"].Value);
                    columnsBuilder.AddAttribute(72, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(73, "Width", "300");
                    // Description matches filter text anywhere in the value, while Code keeps the
                    // grid's default operator.
                    columnsBuilder.AddAttribute(74, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Operator.Contains });
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance in GridNACEPick after each render of the grid component.
            builder.AddComponentReferenceCapture(75, value => GridNACEPick = (SfGrid<NACELookup>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(76, "\n                ");

            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "text-end");
            builder.OpenElement(79, "button");
            builder.AddAttribute(80, "type", "button");
            builder.AddAttribute(81, "class", "btn btn-outline-secondary me-2 mt-2");
            builder.AddMarkupContent(82, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(83, Loc["Clear"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(84, "\n                    ");
            builder.OpenElement(85, "button");
            builder.AddAttribute(86, "type", "button");
            builder.AddAttribute(87, "class", "btn btn-outline-secondary mt-2");
            // The footer close button uses the same close sequence as the header button.
            builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(89, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // These four calls close, in order, the modal-body, modal-content, modal-dialog and
            // outer modal divs.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree and null until the grid has rendered.
        /// </summary>
        private SfGrid<NACELookup> GridNACEPick;
        private bool IsInitialRender;
    }
}
