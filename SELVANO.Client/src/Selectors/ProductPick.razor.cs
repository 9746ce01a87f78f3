/*
 * Renders a product picker made of a text box showing the chosen product's name, a chevron button,
 * and a modal dialog holding a paged, sortable, filterable product grid fed from an OData
 * endpoint. Typing in the box or pressing the button opens the picker by setting ShowPickDialog
 * and IsInitialRender, and the next render attaches the grid's data source and shows the dialog.
 * Clicking a row puts its Identifier into DisplayProductName and reports its ID through
 * ProductIdChanged, while Clear reports null instead. BuildRenderTree builds the whole tree by
 * hand and calls BuildProductGrid to emit the grid inside the dialog's single tab.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Syncfusion.Blazor;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids.Internal;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.Intrinsics.Arm;
using ChangeEventArgs = Microsoft.AspNetCore.Components.ChangeEventArgs;
using System;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Buttons;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// Picker whose selected value belongs to the parent: it reports the chosen ID outward through
    /// ProductIdChanged and keeps only the display name locally.
    /// </summary>
    public class ProductPick : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private AppData appData { get; set; }

        private string pricelistString { get; set; } = "product";

        /// <summary>
        /// Extra HTML attributes for the chevron button; the negative left margin and 31px width
        /// place it against the text box container, which is sized to calc(100% - 31px).
        /// </summary>
        Dictionary<string, object> btnAttributes = new Dictionary<string, object>()
    {
        {"type", "button" },
        {"style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" }
    };

        /// <summary>
        /// Initial display text, read only in OnInitialized.
        /// </summary>
        [Parameter] public string? ProductName { get; set; }
        [Parameter] public Guid? ProductId { get; set; }
        /// <summary>
        /// Raised with the picked product's ID, or with null when the selection is cleared; it is
        /// named to pair with ProductId, so a parent can bind ProductId two-way.
        /// </summary>
        [Parameter] public EventCallback<Guid?> ProductIdChanged { get; set; }

        private SfTextBox? productPick;
        private SfDialog? PickDlg;
        /// <summary>
        /// Drives the dialog's Visible attribute on each render; the handlers only set it, and
        /// Blazor re-renders this component after an EventCallback it created completes, so no
        /// explicit StateHasChanged is needed.
        /// </summary>
        public bool ShowPickDialog { get; set; }

        private SfGrid<Product>? GridProductPick;

        /// <summary>
        /// Starts false, so the grid renders without an SfDataManager and has no data source until
        /// the picker is first opened; nothing here sets it back to false, so once set the grid
        /// keeps its data source.
        /// </summary>
        private bool IsInitialRender { get; set; }

        /// <summary>
        /// Text shown in the box, kept separate from ProductName so picks and clears can change it
        /// without the parent sending the parameter again.
        /// </summary>
        private string? DisplayProductName { get; set; }

        /// <summary>
        /// Copies ProductName once. OnParametersSet isn't overridden, so a later ProductName from
        /// the parent doesn't change the display unless SetDisplayName is called.
        /// </summary>
        protected override void OnInitialized()
        {
            DisplayProductName = ProductName;
        }

        /// <summary>
        /// Runs on each keystroke in the box: emptying it clears the selection, and any other text
        /// opens the dialog. The typed text is not passed to the grid and does not update
        /// DisplayProductName.
        /// </summary>
        private async Task OnInput(ChangeEventArgs args)
        {
            // Example: deleting the last character gives "", so the parent receives null and the
            // display is reset; typing "a" into an empty box opens the picker instead.
            if (args.Value.ToString() == "")
            {
                await ProductIdChanged.InvokeAsync(null);
                DisplayProductName = "";
            }
            else
            {
                IsInitialRender = true;
                ShowPickDialog = true;
            }
        }

        /// <summary>
        /// Opens the picker the same way as non-empty input does: it marks the grid to get its data
        /// source and shows the dialog.
        /// </summary>
        private void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            ShowPickDialog = true;
        }

        /// <summary>
        /// Clears the selection from inside the dialog: the parent gets null first, then the
        /// display is emptied and the dialog is hidden.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await ProductIdChanged.InvokeAsync(null);
            DisplayProductName = "";
            ShowPickDialog = false;
        }

        private void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// A row click selects that product. Identifier becomes the visible name and ID the
        /// reported value, matching the grid's Product column and its hidden primary-key column;
        /// the dialog is hidden only after the parent's callback has been awaited.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Product> args)
        {
            DisplayProductName = args.RowData.Identifier;
            await ProductIdChanged.InvokeAsync(args.RowData.ID);
            ShowPickDialog = false;
        }

        /// <summary>
        /// Closes the modal when the user clicks the overlay outside it; wired in through
        /// DialogEvents in BuildRenderTree.
        /// </summary>
        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// Builds the OData V4 endpoint for the grid by appending a relative path to the HttpClient
        /// base address, so BaseAddress must be set. The $expand option asks the service to include
        /// each product's group navigation, which the Group column reads through
        /// ProductGroupNavigation.GroupName.
        /// </summary>
        public string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odproducts?$expand=productgroupnavigation";
        }

        /// <summary>
        /// Lets a parent holding a reference to this component replace the displayed name directly,
        /// since ProductName is read only at initialization.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayProductName = name;
        }

        /// <summary>
        /// Handles the Active column's tri-state filter checkbox: true or false applies an equal
        /// filter on that column, and the indeterminate state (null) removes it. It relies on
        /// GridProductPick, which is captured once the grid has rendered.
        /// </summary>
        private async Task OnActiveValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (args.Checked != null)
            {
                await GridProductPick.FilterByColumnAsync("Active", "equal", args.Checked, null);
            }
            else
            {
                await GridProductPick.ClearFilteringAsync("Active");
            }
        }

        /// <summary>
        /// Same tri-state handling for the CRMAvailable column; each checkbox touches only its own
        /// column's filter, so both filters can apply at once.
        /// </summary>
        private async Task OnCRMAvailableValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (args.Checked != null)
            {
                await GridProductPick.FilterByColumnAsync("CRMAvailable", "equal", args.Checked, null);
            }
            else
            {
                await GridProductPick.ClearFilteringAsync("CRMAvailable");
            }
        }

        /// <summary>
        /// Builds the markup by hand. Sequence numbers are literal constants that Blazor's diffing
        /// uses to match frames between renders; here they follow source order, with
        /// BuildProductGrid taking 39 to 122 so the tab template resumes at 123. Computed or reused
        /// numbers would make the diff pair the wrong frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "companyField");
            builder.AddAttribute(2, "style", "width: 100%;");

            // The left column holds the text box and leaves 31px for the button placed beside it.
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "width: calc(100% - 31px); float: left;");
            builder.OpenComponent<SfTextBox>(5);
            builder.AddAttribute(6, "Value", DisplayProductName);
            builder.AddAttribute(7, "Placeholder", Loc["SelectProduct"].Value);
            builder.AddAttribute(8, "Width", "100%");
            // Sends keystroke-level input to OnInput, so the picker can react before the box loses
            // focus.
            builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddComponentReferenceCapture(10, value => productPick = (SfTextBox)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n    ");

            builder.OpenComponent<SfButton>(12);
            builder.AddAttribute(13, "IconCss", "e-icons e-chevron-down");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(15, "HtmlAttributes", btnAttributes);
            builder.AddAttribute(16, "CssClass", "e-outline");
            builder.CloseComponent();
            // Closes the outer companyField div, which leaves the dialog outside it.
            builder.CloseElement();
            builder.AddMarkupContent(17, "\n\n\n");

            builder.OpenComponent<SfDialog>(18);
            builder.AddAttribute(19, "Width", "800px");
            builder.AddAttribute(20, "MinHeight", "600px");
            builder.AddAttribute(21, "AllowDragging", true);
            builder.AddAttribute(22, "IsModal", true);
            // Visible follows ShowPickDialog, and VisibleChanged writes the new value back when
            // the dialog hides itself, so the flag doesn't stay true after the dialog closes on
            // its own.
            builder.AddAttribute(23, "Visible", ShowPickDialog);
            builder.AddAttribute(24, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowPickDialog = value; }));
            // Dialog body: one tab whose template holds the grid and the Clear and Close buttons,
            // followed by DialogEvents for overlay clicks.
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(26);
                dialogBuilder.AddAttribute(27, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<SfTab>(28);
                    contentBuilder.AddAttribute(29, "Height", "650px");
                    contentBuilder.AddAttribute(30, "ShowCloseButton", false);
                    contentBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(tabBuilder =>
                    {
                        tabBuilder.OpenComponent<TabItems>(32);
                        tabBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(itemsBuilder =>
                        {
                            itemsBuilder.OpenComponent<TabItem>(34);
                            itemsBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(headerBuilder =>
                            {
                                headerBuilder.OpenComponent<TabHeader>(36);
                                headerBuilder.AddAttribute(37, "Text", Loc["Products"].Value);
                                headerBuilder.CloseComponent();
                            }));
                            itemsBuilder.AddAttribute(38, "ContentTemplate", (RenderFragment)(templateBuilder =>
                            {
                                // The grid frames go into this same template builder, so their
                                // sequence numbers must stay below this template's numbers, which
                                // start at 123.
                                BuildProductGrid(templateBuilder);
                                templateBuilder.AddMarkupContent(123, "\n                            ");

                                templateBuilder.OpenComponent<SfButton>(124);
                                templateBuilder.AddAttribute(125, "IconCss", "oi oi-circle-x");
                                templateBuilder.AddAttribute(126, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
                                templateBuilder.AddAttribute(127, "ChildContent", (RenderFragment)(clearBuilder =>
                                {
                                    clearBuilder.AddContent(128, Loc["Clear"].Value);
                                }));
                                templateBuilder.CloseComponent();
                                templateBuilder.AddMarkupContent(129, "\n                            ");

                                templateBuilder.OpenComponent<SfButton>(130);
                                templateBuilder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
                                templateBuilder.AddAttribute(132, "ChildContent", (RenderFragment)(closeBuilder =>
                                {
                                    closeBuilder.AddContent(133, Loc["Close"].Value);
                                }));
                                templateBuilder.CloseComponent();
                            }));
                            itemsBuilder.CloseComponent();
                        }));
                        tabBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(134, "\n    ");

                dialogBuilder.OpenComponent<DialogEvents>(135);
                dialogBuilder.AddAttribute(136, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialogBuilder.CloseComponent();
            }));
            // Stores the dialog instance after render; the field is null until the first render
            // completes.
            builder.AddComponentReferenceCapture(137, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the product grid into the given builder: pages of 10 rows, an initial sort by
        /// Identifier ascending, a filter bar with case-sensitive matching, and tri-state checkbox
        /// filters for the two boolean columns.
        /// </summary>
        private void BuildProductGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Product>>(39);
            builder.AddAttribute(40, "ID", "GridProductPick");
            builder.AddAttribute(41, "AllowResizing", true);
            builder.AddAttribute(42, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(43, "AllowPaging", true);
            builder.AddAttribute(44, "AllowSorting", true);
            builder.AddAttribute(45, "AllowFiltering", true);
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // The OData data manager is added only once the picker has been opened, so the
                // grid has no data source before IsInitialRender is set.
                if (IsInitialRender)
                {
                    gridBuilder.OpenComponent<SfDataManager>(47);
                    gridBuilder.AddAttribute(48, "Url", GetOdataAddress());
                    // With the ODataV4 adaptor, paging, sorting and filtering are sent to the
                    // service as OData query options rather than applied in the browser.
                    gridBuilder.AddAttribute(49, "Adaptor", Adaptors.ODataV4Adaptor);
                    gridBuilder.CloseComponent();
                }

                gridBuilder.OpenComponent<GridPageSettings>(50);
                gridBuilder.AddAttribute(51, "PageSize", 10);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(52, "\n                                ");

                gridBuilder.OpenComponent<GridEvents<Product>>(53);
                gridBuilder.AddAttribute(54, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Product>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(55, "\n                                ");

                gridBuilder.OpenComponent<GridSortSettings>(56);
                gridBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(sortBuilder =>
                {
                    sortBuilder.OpenComponent<GridSortColumns>(58);
                    sortBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(sortColumnsBuilder =>
                    {
                        sortColumnsBuilder.OpenComponent<GridSortColumn>(60);
                        sortColumnsBuilder.AddAttribute(61, "Field", "Identifier");
                        sortColumnsBuilder.AddAttribute(62, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                        sortColumnsBuilder.CloseComponent();
                    }));
                    sortBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(63, "\n                                ");

                gridBuilder.OpenComponent<GridFilterSettings>(64);
                // Filter bar input applies when Enter is pressed, and EnableCaseSensitivity makes
                // text filters match case exactly.
                gridBuilder.AddAttribute(65, "Mode", Syncfusion.Blazor.Grids.FilterBarMode.OnEnter);
                gridBuilder.AddAttribute(66, "ImmediateModeDelay", 300);
                gridBuilder.AddAttribute(67, "EnableCaseSensitivity", true);
                gridBuilder.AddAttribute(68, "ChildContent", (RenderFragment)(filterBuilder =>
                {
                    filterBuilder.OpenComponent<GridFilterColumns>(69);
                    filterBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(70, "\n                                ");

                gridBuilder.OpenComponent<GridColumns>(71);
                gridBuilder.AddAttribute(72, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(73);
                    columnsBuilder.AddAttribute(74, "Field", "ID");
                    columnsBuilder.AddAttribute(75, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(76, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(77, "Width", "20");
                    // Hidden primary-key column; its field is the same ID that RecordClickHandler
                    // reports to the parent.
                    columnsBuilder.AddAttribute(78, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(79, "Visible", false);
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(80, "\n                                    ");

                    columnsBuilder.OpenComponent<GridColumn>(81);
                    columnsBuilder.AddAttribute(82, "Field", "Identifier");
                    columnsBuilder.AddAttribute(83, "HeaderText", Loc["Product"].Value);
                    columnsBuilder.AddAttribute(84, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(85, "Width", "100");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(86, "\n                                    ");

                    columnsBuilder.OpenComponent<GridColumn>(87);
                    columnsBuilder.AddAttribute(88, "Field", "Description");
                    columnsBuilder.AddAttribute(89, "HeaderText", Loc["Description"].Value);
                    columnsBuilder.AddAttribute(90, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(91, "Width", "200");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(92, "\n                                    ");

                    columnsBuilder.OpenComponent<GridColumn>(93);
                    // The dotted field path reads the group navigation that the $expand in
                    // GetOdataAddress loads.
                    columnsBuilder.AddAttribute(94, "Field", "ProductGroupNavigation.GroupName");
                    columnsBuilder.AddAttribute(95, "HeaderText", Loc["Group"].Value);
                    columnsBuilder.AddAttribute(96, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(97, "Width", "100");
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(98, "\n                                    ");

                    columnsBuilder.OpenComponent<GridColumn>(99);
                    columnsBuilder.AddAttribute(100, "Field", "Active");
                    columnsBuilder.AddAttribute(101, "HeaderText", Loc["Active"].Value);
                    columnsBuilder.AddAttribute(102, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(103, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columnsBuilder.AddAttribute(104, "Width", "120");
                    // FilterTemplate replaces this column's filter bar cell with a tri-state
                    // checkbox; context carries the column's current filter predicate.
                    columnsBuilder.AddAttribute(105, "FilterTemplate", (RenderFragment<object>)(context => checkBuilder =>
                    {
                        var predicate = context as Syncfusion.Blazor.Grids.PredicateModel;
                        // An empty predicate value means no filter and is shown as the
                        // indeterminate state; otherwise the value is cast back to bool?. Example:
                        // after OnActiveValueChange filters on true, the predicate holds true and
                        // the box renders checked.
                        bool? checkedValue = !string.IsNullOrEmpty(predicate.Value.ToString()) ? (bool?)predicate.Value : null;
                        checkBuilder.OpenComponent<SfCheckBox<bool?>>(106);
                        checkBuilder.AddAttribute(107, "Checked", checkedValue);
                        checkBuilder.AddAttribute(108, "EnableTriState", true);
                        checkBuilder.AddAttribute(109, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?>>(this, OnActiveValueChange));
                        checkBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(110, "\n                                    ");

                    columnsBuilder.OpenComponent<GridColumn>(111);
                    columnsBuilder.AddAttribute(112, "Field", "CRMAvailable");
                    columnsBuilder.AddAttribute(113, "HeaderText", Loc["CRMAvailable"].Value);
                    columnsBuilder.AddAttribute(114, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(115, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columnsBuilder.AddAttribute(116, "Width", "120");
                    columnsBuilder.AddAttribute(117, "FilterTemplate", (RenderFragment<object>)(context => checkBuilder =>
                    {
                        var predicate = context as Syncfusion.Blazor.Grids.PredicateModel;
                        // Same mapping as the Active column: an empty predicate shows
                        // indeterminate, and a set value shows checked or unchecked.
                        bool? checkedValue = !string.IsNullOrEmpty(predicate.Value.ToString()) ? (bool?)predicate.Value : null;
                        checkBuilder.OpenComponent<SfCheckBox<bool?>>(118);
                        checkBuilder.AddAttribute(119, "Checked", checkedValue);
                        checkBuilder.AddAttribute(120, "EnableTriState", true);
                        checkBuilder.AddAttribute(121, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?>>(this, OnCRMAvailableValueChange));
                        checkBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // GridProductPick is assigned once the grid renders; both filter handlers call through
            // it.
            builder.AddComponentReferenceCapture(122, value => GridProductPick = (SfGrid<Product>)value);
            builder.CloseComponent();
        }
    }
}
