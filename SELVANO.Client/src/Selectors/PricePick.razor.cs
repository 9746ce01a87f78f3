/*
 * Renders a price picker made of a text box showing a product name, a drop-down button and a modal
 * dialog whose grid lists the prices of one price list, loaded over OData. Typing into the box or
 * pressing the button sets both ShowPickDialog and IsInitialRender, and the latter attaches the
 * grid's data manager, while the query rebuilt in OnParametersSet carries PricelistId into the
 * grid's requests. Clicking a row shows that row's product identifier and raises PriceIdChanged
 * with the row ID, whereas emptying the box or pressing Clear raises it with null. The shown name
 * lives in this component's own field, seeded once from PriceProductName and afterwards changed
 * only by these handlers or SetDisplayName.
 */
namespace SELVANO.Client.Pages.Selectors
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Popups;
    using Services;
    using System.Net.Http;
    using SELVANO.Shared.Models;

    public class PricePick : ComponentBase
    {
        /// <summary>
        /// Supplies the placeholder, tab header, column headers and button texts; each lookup is
        /// cast to string, which yields the localized value.
        /// </summary>
        [Inject] IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] AppData appData { get; set; }

        /// <summary>
        /// Read only in OnInitialized, so a value passed after the first initialization does not
        /// change the text box; a parent holding a reference can call SetDisplayName instead.
        /// </summary>
        [Parameter]
        public string PriceProductName { get; set; }

        [Parameter]
        public Guid PricelistId { get; set; }

        [Parameter]
        public Guid? PriceId { get; set; }

        [Parameter]
        public EventCallback<Guid?> PriceIdChanged { get; set; }

        /// <summary>
        /// Component references filled by the reference captures in the render tree; they stay null
        /// until the first render has run.
        /// </summary>
        SfTextBox pricePick;
        SfDialog PickDlg;
        /// <summary>
        /// Drives the dialog's Visible attribute; VisibleChanged writes the dialog's own visibility
        /// changes back here, so closing by any route keeps this flag in step.
        /// </summary>
        public bool ShowPickDialog { get; set; } = false;
        private SfGrid<Price> GridPricePick;

        public Query GridQuery { get; set; }
        /// <summary>
        /// Gates adding the SfDataManager in BuildTabContent; it is set when the picker opens and
        /// never cleared, so once the grid has its data source it keeps it on later renders.
        /// </summary>
        private bool IsInitialRender { get; set; }

        private string priceString { get; set; } = "price";

        /// <summary>
        /// Text shown in the box; kept apart from PriceProductName so the picker can change it
        /// without the parent passing a new parameter.
        /// </summary>
        private string DisplayPriceProductName { get; set; }

        protected override void OnInitialized()
        {
            DisplayPriceProductName = PriceProductName;
        }

        /// <summary>
        /// Runs on every keystroke. An empty box counts as clearing, raising null and emptying the
        /// name; any other text only opens the dialog, and the typed characters are not used to
        /// filter the grid.
        /// </summary>
        private async Task OnInput(ChangeEventArgs args)
        {
            if (args.Value.ToString() == "")
            {
                await PriceIdChanged.InvokeAsync(null);
                DisplayPriceProductName = "";
            }
            else
            {
                // Set before showing the dialog so the grid already has its data manager when the
                // dialog's content renders.
                IsInitialRender = true;
                ShowPickDialog = true;
            }
        }

        /// <summary>
        /// type=button keeps the button from submitting an enclosing form, since an HTML button
        /// defaults to submit; the 31px width matches the calc(100% - 31px) left for the text box.
        /// </summary>
        private Dictionary<string, object> btnAttributes = new Dictionary<string,object>()
        {
            {"type", "button" },
            {"style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" }
        };

        private void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            ShowPickDialog = true;
        }

        /// <summary>
        /// Clears both the bound ID (null) and the shown name, then closes the dialog, the same
        /// outcome as emptying the text box.
        /// </summary>
        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await PriceIdChanged.InvokeAsync(null);
            DisplayPriceProductName = "";
            ShowPickDialog = false;
        }

        private void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// The name is taken from the expanded product navigation; when a row has no product, the
        /// null-conditional leaves the box showing nothing instead of throwing. The row's ID, the
        /// grid's hidden primary key, is what goes to the parent.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Price> args)
        {
            DisplayPriceProductName = args.RowData.ProductNavigation?.Identifier;

            await PriceIdChanged.InvokeAsync(args.RowData.ID);
            ShowPickDialog = false;
        }

        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// Plain string concatenation, so the base address needs a trailing slash for the path to
        /// land after it; $expand brings ProductNavigation along, which the product column and
        /// RecordClickHandler read.
        /// </summary>
        public string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odprices/GetPricelistPrices()?$expand=productnavigation";
        }

        /// <summary>
        /// Rebuilt on every parameter update so a changed PricelistId reaches the grid's next data
        /// request as a custom parameter.
        /// </summary>
        protected override void OnParametersSet()
        {
            GridQuery = new Query()
                .AddParams("PricelistId", PricelistId);
        }

        /// <summary>
        /// Lets a parent overwrite the shown name, for example after setting PriceId by other
        /// means; it does not touch PriceId.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayPriceProductName = name;
        }

        /// <summary>
        /// Hand-written render tree. Sequence numbers are fixed literals that Blazor's diff uses to
        /// match frames between renders, so each must stay unique and in source order;
        /// BuildTabContent continues the numbering from 39 to 120, and the dialog events resume at
        /// 122.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "companyField");
            builder.AddAttribute(2, "style", "width: 100%;");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "width: calc(100% - 31px); float: left;");
            builder.OpenComponent<SfTextBox>(5);
            // One-way: the box shows DisplayPriceProductName and user edits reach the component
            // only through oninput.
            builder.AddAttribute(6, "Value", DisplayPriceProductName);
            builder.AddAttribute(7, "Placeholder", (string)Loc["SelectProduct"]);
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddComponentReferenceCapture(10, value => pricePick = (SfTextBox)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<SfButton>(12);
            builder.AddAttribute(13, "IconCss", "e-icons e-chevron-down");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(15, "CssClass", "e-outline");
            builder.AddAttribute(16, "HtmlAttributes", btnAttributes);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(18);
            builder.AddAttribute(19, "Width", "500px");
            builder.AddAttribute(20, "MinHeight", "600px");
            builder.AddAttribute(21, "AllowDragging", true);
            builder.AddAttribute(22, "IsModal", true);
            builder.AddAttribute(23, "Visible", ShowPickDialog);
            // Keeps ShowPickDialog true to the dialog's real state when it closes itself, so the
            // next open is seen as a change.
            builder.AddAttribute(24, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(26);
                dialog.AddAttribute(27, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<SfTab>(28);
                    content.AddAttribute(29, "Height", "550px");
                    content.AddAttribute(30, "ShowCloseButton", false);
                    content.AddAttribute(31, "ChildContent", (RenderFragment)(tabs =>
                    {
                        tabs.OpenComponent<TabItems>(32);
                        tabs.AddAttribute(33, "ChildContent", (RenderFragment)(items =>
                        {
                            items.OpenComponent<TabItem>(34);
                            items.AddAttribute(35, "ChildContent", (RenderFragment)(header =>
                            {
                                header.OpenComponent<TabHeader>(36);
                                header.AddAttribute(37, "Text", (string)Loc["PriceLists"]);
                                header.CloseComponent();
                            }));
                            // Tab content is built by BuildTabContent, passed as a method group
                            // converted to RenderFragment.
                            items.AddAttribute(38, "ContentTemplate", (RenderFragment)BuildTabContent);
                            items.CloseComponent();
                        }));
                        tabs.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();

                // Clicking the modal overlay closes the dialog through OverlayClick.
                dialog.OpenComponent<DialogEvents>(122);
                dialog.AddAttribute(123, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialog.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(124, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the grid plus the Clear and Close buttons inside the single tab.
        /// </summary>
        private void BuildTabContent(RenderTreeBuilder tab)
        {
            tab.OpenComponent<SfGrid<Price>>(39);
            tab.AddAttribute(40, "ID", "GridPricePick");
            tab.AddAttribute(41, "AllowResizing", true);
            tab.AddAttribute(42, "ClipMode", ClipMode.EllipsisWithTooltip);
            tab.AddAttribute(43, "AllowPaging", true);
            tab.AddAttribute(44, "AllowSorting", true);
            tab.AddAttribute(45, "AllowFiltering", true);
            // Passes the current GridQuery, so the PricelistId parameter set in OnParametersSet
            // goes with the grid's requests.
            tab.AddAttribute(46, "Query", GridQuery);
            tab.AddAttribute(47, "ChildContent", (RenderFragment)(grid =>
            {
                // Without this flag the grid is rendered with no data source, so nothing is
                // fetched before the user first opens the picker.
                if (IsInitialRender)
                {
                    grid.OpenComponent<SfDataManager>(48);
                    grid.AddAttribute(49, "Url", GetOdataAddress());
                    grid.AddAttribute(50, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }

                grid.OpenComponent<GridPageSettings>(51);
                grid.AddAttribute(52, "PageSize", 10);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<Price>>(54);
                grid.AddAttribute(55, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Price>>(this, RecordClickHandler));
                grid.CloseComponent();

                // Initial sort is product identifier, then quantity, both ascending; two rows for
                // one product with quantities 10 and 1 list the 1 first.
                grid.OpenComponent<GridSortSettings>(57);
                grid.AddAttribute(58, "ChildContent", (RenderFragment)(sort =>
                {
                    sort.OpenComponent<GridSortColumns>(59);
                    sort.AddAttribute(60, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(61);
                        sortColumns.AddAttribute(62, "Field", "ProductNavigation.Identifier");
                        sortColumns.AddAttribute(63, "Direction", SortDirection.Ascending);
                        sortColumns.CloseComponent();

                        sortColumns.OpenComponent<GridSortColumn>(65);
                        sortColumns.AddAttribute(66, "Field", "Quantity");
                        sortColumns.AddAttribute(67, "Direction", SortDirection.Ascending);
                        sortColumns.CloseComponent();
                    }));
                    sort.CloseComponent();
                }));
                grid.CloseComponent();

                // Filtering is case-sensitive here, so "ab" does not match "AB".
                grid.OpenComponent<GridFilterSettings>(69);
                grid.AddAttribute(70, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(71, "ImmediateModeDelay", 300);
                grid.AddAttribute(72, "EnableCaseSensitivity", true);
                grid.AddAttribute(73, "ChildContent", (RenderFragment)(filter =>
                {
                    filter.OpenComponent<GridFilterColumns>(74);
                    filter.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(76);
                grid.AddAttribute(77, "ChildContent", (RenderFragment)(columns =>
                {
                    // Hidden primary key; its value is what RecordClickHandler sends through
                    // PriceIdChanged.
                    columns.OpenComponent<GridColumn>(78);
                    columns.AddAttribute(79, "Field", "ID");
                    columns.AddAttribute(80, "HeaderText", "ID");
                    columns.AddAttribute(81, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(82, "Width", "20");
                    columns.AddAttribute(83, "IsPrimaryKey", true);
                    columns.AddAttribute(84, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(86);
                    columns.AddAttribute(87, "Field", "ProductNavigation.Identifier");
                    columns.AddAttribute(88, "HeaderText", (string)Loc["Product"]);
                    columns.AddAttribute(89, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(90, "Width", "150");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(92);
                    // N2 shows two decimals with culture-specific separators, e.g. 1234.5 becomes
                    // 1,234.50 in an English culture; filtering is off for this column and for
                    // Quantity, leaving the product as the only visible filterable column.
                    columns.AddAttribute(93, "Field", "Price1");
                    columns.AddAttribute(94, "HeaderText", (string)Loc["Price"]);
                    columns.AddAttribute(95, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(96, "Type", ColumnType.Decimal);
                    columns.AddAttribute(97, "Format", "N2");
                    columns.AddAttribute(98, "AllowFiltering", false);
                    columns.AddAttribute(99, "Width", "100");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(101);
                    columns.AddAttribute(102, "Field", "Quantity");
                    columns.AddAttribute(103, "HeaderText", (string)Loc["Quantity"]);
                    columns.AddAttribute(104, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(105, "Type", ColumnType.Decimal);
                    // N3 shows three decimals, so a quantity of 2 appears as 2.000.
                    columns.AddAttribute(106, "Format", "N3");
                    columns.AddAttribute(107, "AllowFiltering", false);
                    columns.AddAttribute(108, "Width", "100");
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            tab.AddComponentReferenceCapture(109, value => GridPricePick = (SfGrid<Price>)value);
            tab.CloseComponent();

            // Clears the selection through onClearButtonClick, which also closes the dialog.
            tab.OpenComponent<SfButton>(111);
            tab.AddAttribute(112, "IconCss", "oi oi-circle-x");
            tab.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            tab.AddAttribute(114, "ChildContent", (RenderFragment)(text => text.AddContent(115, (string)Loc["Clear"])));
            tab.CloseComponent();

            // Closes the dialog only; the current selection and shown name stay as they were.
            tab.OpenComponent<SfButton>(117);
            tab.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            tab.AddAttribute(119, "ChildContent", (RenderFragment)(text => text.AddContent(120, (string)Loc["Close"])));
            tab.CloseComponent();
        }
    }
}
