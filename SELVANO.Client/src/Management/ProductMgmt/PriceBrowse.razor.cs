/*
 * Shows the prices of one pricelist in a grid that reads from an OData endpoint, with toolbar
 * actions to add, import, export, remove all prices and refresh. On start it loads the pricelist
 * from the route ID, or from the server's default pricelist when no ID is given. It then builds a
 * Query that carries PricelistId for the grid's data requests. The render tree is built by hand,
 * and the grid and the price editor reach the Grid and pricePopEdit properties only through
 * reference captures, so handlers that use them need a render made with SpinnerVisible false.
 * Import has two steps: the uploader's change event loads the file into fileImport, then the
 * Import button posts it and refreshes the grid.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    /// <summary>
    /// Only users in the roles Admin, Config or ProductMgr pass; the ID-less route falls back to
    /// the server's default pricelist in OnInitialized.
    /// </summary>
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    [Route("/price/browse/{parameterpricelistid}")]
    [Route("/price/browse")]
    public class PriceBrowse : ComponentBase
    {
        /// <summary>
        /// Raw route segment, parsed with Guid.Parse in OnInitialized, so a value that is not a
        /// GUID throws there; Back also uses it to choose where to go.
        /// </summary>
        [Parameter]
        public string parameterpricelistid { get; set; }

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private SfDialogService dialogService { get; set; }
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree and stays null until the grid has
        /// rendered once.
        /// </summary>
        private SfGrid<Price> Grid { get; set; }
        /// <summary>
        /// Bound to the Disabled state of the dialog's Import button: ImportControl clears it when
        /// the uploader reports completion, and opening or closing the dialog sets it again.
        /// </summary>
        public bool DisableImport { get; set; } = true;
        private PricePopEdit pricePopEdit { get; set; }  
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        private Pricelist pricelist { get; set; }
        /// <summary>
        /// The ID sent to the server as PricelistId and in the import URL; Refresh and removePrices
        /// copy pricelist.ID back into it.
        /// </summary>
        private Guid? pricelistId { get; set; }
        /// <summary>
        /// Bound to the grid's Query attribute; SetGridQuery replaces the whole object instead of
        /// changing it.
        /// </summary>
        public Query GridQuery { get; set; }
        private List<Price> pricesExcel = new List<Price>();
        private List<Price> pricesExcelNew = new List<Price>();
        private List<Product> productlist = new List<Product>();
        /// <summary>
        /// While true, BuildRenderTree emits only the loading spinner, dialog, spinners and styles,
        /// so the grid and editor do not exist yet.
        /// </summary>
        private bool SpinnerVisible { get; set; }
        public bool ExportingToExcel { get; set; }
        public bool UploadVisible { get; set; }
        public bool Loading { get; set; }
        /// <summary>
        /// Holds the file name, bytes and type of the chosen spreadsheet from OnChange until
        /// ImportPrices posts it as the JSON body.
        /// </summary>
        private FileImport fileImport = new FileImport();
        public bool Importing { get; set; }


        /// <summary>
        /// Absolute OData URL built from the HttpClient base address; the $expand of
        /// ProductNavigation is what fills the columns bound to ProductNavigation.Identifier and
        /// ProductNavigation.Description.
        /// </summary>
        private string GetPriceApiAddress()
        {
            return this.Http.BaseAddress.AbsoluteUri + "odata/ODPrices/GetPricelistPrices()?$expand=ProductNavigation";
        }

        /// <summary>
        /// AddParams attaches PricelistId as a custom parameter the grid passes to its data source;
        /// a null ID is still added as a parameter.
        /// </summary>
        private void SetGridQuery(Guid? pricelistId)
        {
            Query ele = new Query();
            ele = ele.AddParams("PricelistId", pricelistId);
            GridQuery = ele;
        }

        /// <summary>
        /// Runs at start with the route ID and again when PricelistPick reports a new choice; it
        /// replaces pricelist and the grid query but does not set the pricelistId field, which
        /// Refresh later copies from pricelist.ID.
        /// </summary>
        protected async Task GetPricelistData(Guid? pricelistId)
        {
            pricelist = await Http.GetFromJsonAsync<Pricelist>("/api/pricelists/" + pricelistId.ToString());
            SetGridQuery(pricelistId);
            StateHasChanged();
        }

        /// <summary>
        /// Stores the clicked row index in the shared appData.crmContext so OnDataBound can
        /// reselect it, then opens the editor with the price ID as text and its pricelist; the Guid
        /// cast throws if the row's Pricelist is null.
        /// </summary>
        protected async void RecordClickHandler(RecordClickEventArgs<Price> args)
        {
            appData.crmContext.selectedrowindex = args.RowIndex;
            await pricePopEdit.ShowEditor(args.RowData.ID.ToString(), (Guid)args.RowData.Pricelist);
        }

        /// <summary>
        /// After each data bind it reselects the stored row, but only when crmContext.activity is
        /// set; the int cast throws if selectedrowindex is null at that moment.
        /// </summary>
        protected async Task OnDataBound(object args)
        {
            if (appData.crmContext.activity != null)
            {
                await Grid.SelectRowAsync((int)appData.crmContext.selectedrowindex);
            }
        }

        /// <summary>
        /// Being async void, the framework does not wait for it: the first render happens with
        /// SpinnerVisible true and pricelist null, and the StateHasChanged at the end causes the
        /// render that builds the grid.
        /// </summary>
        protected override async void OnInitialized()
        {
            SpinnerVisible = true;
            // Clearing history before adding the current URI makes this page the first entry in
            // appData's page history.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            if (parameterpricelistid != null)
            {
                pricelistId = Guid.Parse(parameterpricelistid);
                await GetPricelistData(pricelistId);
            }
            else
            {
                // With no route ID, the server's default pricelist is used and its ID becomes the
                // working pricelistId.
                pricelist = await Http.GetFromJsonAsync<Pricelist>("/api/pricelists/GetDefaultPricelist");
                pricelistId = pricelist.ID;
            }
            
            // In the route branch this repeats the query GetPricelistData already set; in the
            // default branch it is the only place the query is built.
            SetGridQuery(pricelistId);
            SpinnerVisible = false;
            StateHasChanged();
            
        }

        /// <summary>
        /// A null Identifier is taken to mean no pricelist is chosen; otherwise the editor opens
        /// with the literal "new" in place of a price ID and the current pricelist's ID.
        /// </summary>
        public async void addPrice()
        {
            if (pricelist.Identifier == null)
            {
                await dialogService.AlertAsync("Choose pricelist before you add product");
            }
            else
            {
                await pricePopEdit.ShowEditor("new", (Guid)pricelist.ID);
            }
            

        }

        /// <summary>
        /// Wired to the uploader's OnActionComplete, so Import becomes clickable only after an
        /// upload action finishes.
        /// </summary>
        public void ImportControl()
        {
            DisableImport = false;
        }

        /// <summary>
        /// Opens the upload dialog with Import disabled until the uploader reports completion, and
        /// reloads the grid.
        /// </summary>
        public async Task importPrices()
        {
            DisableImport = true;
            UploadVisible = true;
            await Refresh();
        }

        /// <summary>
        /// Handles the uploader's ValueChange and reads only the first file, since AllowMultiple is
        /// false.
        /// </summary>
        private async Task OnChange(Syncfusion.Blazor.Inputs.UploadChangeEventArgs args)
        {
            Loading = true;
            using (var stream = new MemoryStream())
            {
                await args.Files[0].File.OpenReadStream(Int64.MaxValue).CopyToAsync(stream);
            }
            // Clearing Input first means a failed read below leaves no bytes from an earlier file.
            fileImport.Input = null;
            try
            {
                fileImport.FileName = args.Files[0].File.Name;
                // The 8,000,000-byte limit makes reading a larger file throw; the empty catch
                // swallows this and Input stays null.
                var streamcontent = new StreamContent(args.Files[0].File.OpenReadStream(8000000));
                fileImport.Input = await streamcontent.ReadAsByteArrayAsync();
                // The type is always "xlsx", whatever extension the file has, although the
                // uploader also accepts .xls, .xlms and .xml.
                fileImport.InputType = "xlsx";
            }
            catch { }
            StateHasChanged();
            Loading = false;
        }

        /// <summary>
        /// Exports the current grid to Excel under the pricelist's name, with a column list built
        /// from the grid's visible columns so the hidden ID column is left out.
        /// </summary>
        public async void exportPrices()
        {
            ExportingToExcel = true;
            ExcelExportProperties exportProperties = new ExcelExportProperties();
            ExcelTheme theme = new ExcelTheme();

            // For a pricelist with Identifier "P1" the file is named "P1_prices.xlsx".
            exportProperties.FileName = pricelist.Identifier + "_" + "prices.xlsx";
            exportProperties.IncludeTemplateColumn = true;
            List<GridColumn> lst = new List<GridColumn>();
            foreach (GridColumn column in this.Grid.Columns)
            {
                string header = column.HeaderText;
                // Headers are lower-cased and wrapped in angle brackets, so a column headed
                // "Price" is exported as "<price>".
                header = '<' + header.ToLower() + '>';
                if (column.Visible & header != "image")
                {
                    lst.Add(new GridColumn()
                    {
                        Field = column.Field,
                        HeaderText = header,
                        Width = column.Width,
                    });
                }
            }
            exportProperties.Columns = lst;
            // The spinner flag is cleared only after this await, so the centred spinner stays
            // visible for the whole export.
            await Grid.ExportToExcelAsync(exportProperties);
            ExportingToExcel = false;
            StateHasChanged();
        }

        /// <summary>
        /// Hides the upload dialog and disables Import; the bytes already in fileImport are kept.
        /// </summary>
        public void CloseUpload()
        {
            DisableImport = true;
            UploadVisible = false;
        }

        /// <summary>
        /// Posts fileImport as JSON to the import endpoint for the current pricelistId. An empty
        /// response body counts as success and any other text is shown as the error. The dialog is
        /// then closed and the grid reloaded.
        /// </summary>
        private async void ImportPrices()
        {
            Importing = true;
            var response = await Http.PostAsJsonAsync($"api/prices/import/{pricelistId}", fileImport);
            var contents = await response.Content.ReadAsStringAsync();
            Importing = false;
            UploadVisible = false;
            if (contents != "")
            {
                await dialogService.AlertAsync("Import went wrong: " + contents);
            }
            SetGridQuery(pricelistId);
            StateHasChanged();
            await Refresh();
        }

        /// <summary>
        /// Deletes every price of the current pricelist after a confirmation; the grid is refreshed
        /// whether the user confirms or cancels.
        /// </summary>
        public async Task removePrices()
        {
            bool result = await this.dialogService.ConfirmAsync("Are you sure that you want to remove all products from pricelist ?");
            if (result)
            {
                pricelistId = pricelist.ID;
                await Http.DeleteAsync("api/prices/removeall/" + pricelistId.ToString());
            }
            await Refresh();
        }

        /// <summary>
        /// Page sizes offered in the pager; BuildGridContent sets 20 as the starting size.
        /// </summary>
        public static int[] GetPageSizes()
        {
            return new int[] { 10, 20, 40, 100 };
        }

        /// <summary>
        /// A page opened with a pricelist ID returns to the pricelist list; the ID-less route
        /// returns to product management.
        /// </summary>
        public void Back()
        {
            if (parameterpricelistid != null)
            {
                navigationManager.NavigateTo("/pricelist/browse");
            } else
            {
                navigationManager.NavigateTo("/productmgmt");
            }
        }

        /// <summary>
        /// Shared reload used by the toolbar, the editor's DataChanged, import and removal. It
        /// copies pricelist.ID into pricelistId so the field follows the pricelist chosen in
        /// PricelistPick. Then it builds a new query and makes the grid fetch again, so Grid and
        /// pricelist must already be set.
        /// </summary>
        protected async Task Refresh()
        {
            pricelistId = pricelist.ID;
            SetGridQuery(pricelistId);
            await Grid.Refresh();
            StateHasChanged();
        }


        /// <summary>
        /// Chooses the export by toolbar item Id; the CSV branch also uses ExcelExportProperties,
        /// and both use the fixed name "prices".
        /// </summary>
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            if (args.Item.Id == "Grid_excelexport")
            {
                ExcelExportProperties exportProperties = new ExcelExportProperties();
                exportProperties.FileName = "prices" + ".xlsx";
                exportProperties.IncludeHeaderRow = true;
                await this.Grid.ExportToExcelAsync(exportProperties);
            }
            if (args.Item.Id == "Grid_csvexport")
            {
                ExcelExportProperties exportProperties = new ExcelExportProperties();
                exportProperties.FileName = "prices" + ".csv";
                exportProperties.IncludeHeaderRow = true;
                await this.Grid.ExportToCsvAsync(exportProperties);
            }

        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        /// helper methods open regions and number their own frames from zero.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfSpinner>(0);
            builder.AddAttribute(1, "Label", Loc["Loading..."].Value);
            builder.AddAttribute(2, "Visible", SpinnerVisible);
            builder.AddAttribute(3, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { SpinnerVisible = value; }));
            builder.CloseComponent();

            // The header, picker, info row, grid and editor exist only after loading, which is
            // when the Grid and pricePopEdit references get set.
            if (!SpinnerVisible)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "main-padded");

                builder.OpenElement(6, "h3");
                builder.AddContent(7, Loc["Choose pricelist"].Value);
                builder.CloseElement();

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "style", "width: 200px");
                builder.OpenComponent<PricelistPick>(10);
                builder.AddAttribute(11, "PricelistName", pricelist?.Identifier);
                // Choosing a pricelist in the picker calls GetPricelistData with the new ID, which
                // reloads the header data and the grid query.
                builder.AddAttribute(12, "PricelistIdChanged", EventCallback.Factory.Create<Guid?>(this, GetPricelistData));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "container-fluid");
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "row");
                // Each info column gets its own region sequence, 17 to 22, and the
                // null-conditional operators leave a column empty while pricelist or its
                // navigation objects are null.
                AddInfoColumn(builder, 17, "col-lg-5 col-md-2 view-col", Loc["Description"].Value, pricelist?.Description);
                AddInfoColumn(builder, 18, "col-lg-2 col-md-3 view-col", Loc["Start"].Value, pricelist?.StartDate?.ToShortDateString());
                AddInfoColumn(builder, 19, "col-lg-2 col-md-3 view-col", Loc["End"].Value, pricelist?.EndDate?.ToShortDateString());
                AddInfoColumn(builder, 20, "col-lg-1 col-md-1 view-col", Loc["Currency"].Value, pricelist?.CurrencyNavigation?.Currency1);
                // Active is passed as an object, so AddContent writes the boolean as text.
                AddInfoColumn(builder, 21, "col-lg-1 col-md-1 view-col", Loc["Active"].Value, pricelist?.Active);
                AddInfoColumn(builder, 22, "col-lg-1 col-md-2 view-col", Loc["Company"].Value, pricelist?.CompanyNavigation?.Name);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenComponent<SfGrid<Price>>(23);
                builder.AddAttribute(24, "ID", "Grid");
                builder.AddAttribute(25, "Query", GridQuery);
                builder.AddAttribute(26, "ClipMode", ClipMode.EllipsisWithTooltip);
                builder.AddAttribute(27, "AllowExcelExport", true);
                builder.AddAttribute(28, "AllowSorting", true);
                builder.AddAttribute(29, "AllowPaging", true);
                builder.AddAttribute(30, "ChildContent", (RenderFragment)BuildGridContent);
                // The captured instance becomes Grid, which Refresh, the exports and OnDataBound
                // call into.
                builder.AddComponentReferenceCapture(31, value => Grid = (SfGrid<Price>)value);
                builder.CloseComponent();

                builder.OpenComponent<PricePopEdit>(32);
                // When the editor raises DataChanged, Refresh reloads the grid so saved prices
                // show.
                builder.AddAttribute(33, "DataChanged", EventCallback.Factory.Create(this, Refresh));
                builder.AddComponentReferenceCapture(34, value => pricePopEdit = (PricePopEdit)value);
                builder.CloseComponent();

                builder.CloseElement();
            }

            // Rendered outside the loading branch; its visibility is bound only to UploadVisible,
            // which importPrices, CloseUpload and ImportPrices set.
            builder.OpenComponent<SfDialog>(35);
            builder.AddAttribute(36, "Width", "350px");
            builder.AddAttribute(37, "MinHeight", "200px");
            builder.AddAttribute(38, "Visible", UploadVisible);
            builder.AddAttribute(39, "ChildContent", (RenderFragment)BuildUploadDialogContent);
            builder.CloseComponent();

            builder.OpenComponent<SfSpinner>(40);
            builder.AddAttribute(41, "CssClass", "centered");
            builder.AddAttribute(42, "Visible", ExportingToExcel);
            builder.AddAttribute(43, "Size", "40");
            builder.CloseComponent();

            builder.OpenComponent<SfSpinner>(44);
            builder.AddAttribute(45, "CssClass", "centered");
            builder.AddAttribute(46, "Visible", Importing);
            builder.AddAttribute(47, "Size", "40");
            builder.CloseComponent();

            // This style element is not scoped, so hiding .e-dlg-header applies to every dialog
            // header on the page while it is shown.
            builder.AddMarkupContent(48, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n    .e-dlg-header {\n        visibility: hidden;\n    }\n</style>");
        }

        /// <summary>
        /// Wraps one label-and-value block in a region so the inner sequence numbers 0 to 7 can
        /// repeat on each call; value is an object so strings, booleans and null, which renders
        /// nothing, all work.
        /// </summary>
        private void AddInfoColumn(RenderTreeBuilder builder, int sequence, string cssClass, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "control-label label-mini");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The data manager talks to the OData URL through the OData v4 adaptor, and the grid's
        /// Query adds PricelistId to each request.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDataManager>(0);
            builder.AddAttribute(1, "Url", GetPriceApiAddress());
            builder.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.CloseComponent();

            builder.OpenComponent<GridTemplates>(3);
            // The toolbar template ignores its context and renders the same toolbar each time.
            builder.AddAttribute(4, "ToolbarTemplate", new RenderFragment<object>(context => BuildToolbar));
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(5);
            builder.AddAttribute(6, "PageSize", 20);
            builder.AddAttribute(7, "PageSizes", GetPageSizes());
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<Price>>(8);
            builder.AddAttribute(9, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Price>>(this, RecordClickHandler));
            builder.AddAttribute(10, "DataBound", EventCallback.Factory.Create<object>(this, OnDataBound));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridColumns);
            builder.CloseComponent();
        }

        private void BuildToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(0);
                toolbar.AddAttribute(1, "ChildContent", (RenderFragment)BuildToolbarItems);
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Starts with a separator, then adds six buttons; only the import and export items get an
        /// Id, and the export Id "Grid_excelexport" is the one ToolbarClick looks for.
        /// </summary>
        private void BuildToolbarItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(0);
            builder.AddAttribute(1, "Type", Syncfusion.Blazor.Navigations.ItemType.Separator);
            builder.CloseComponent();

            AddToolbarItem(builder, 2, EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, addPrice),
                Loc["Add price"].Value, null, "e-icons sf-icon-add", Loc["Add price to product"].Value);
            AddToolbarItem(builder, 3, EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, importPrices),
                Loc["ImportPrices"].Value, "import", "e-icons sf-icon-import", Loc["Import prices"].Value);
            AddToolbarItem(builder, 4, EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, exportPrices),
                Loc["ExportPrices"].Value, "Grid_excelexport", "e-icons sf-icon-export", Loc["Export prices"].Value);
            AddToolbarItem(builder, 5, EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, removePrices),
                Loc["Remove all prices"].Value, null, "e-icons sf-icon-remove", Loc["Remove all prices"].Value);
            AddToolbarItem(builder, 6, EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, Refresh),
                Loc["Refresh"].Value, null, "e-icons sf-icon-refresh", Loc["Refresh Data"].Value);
            AddToolbarItem(builder, 7, EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, Back),
                Loc["Back"].Value, null, "e-icons sf-icon-add", Loc["Back"].Value);
        }

        /// <summary>
        /// Opens a region so the fixed sequences 0 to 5 do not clash between items; the Id
        /// attribute is added only when one is given.
        /// </summary>
        private void AddToolbarItem(RenderTreeBuilder builder, int sequence, EventCallback<Syncfusion.Blazor.Navigations.ClickEventArgs> onClick, string text, string id, string prefixIcon, string tooltipText)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(0);
            builder.AddAttribute(1, "OnClick", onClick);
            builder.AddAttribute(2, "Text", text);
            if (id != null)
            {
                builder.AddAttribute(3, "Id", id);
            }
            builder.AddAttribute(4, "PrefixIcon", prefixIcon);
            builder.AddAttribute(5, "TooltipText", tooltipText);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Five columns: a hidden ID primary key, two read-only product fields from the expanded
        /// ProductNavigation, and three numeric fields.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "ID");
            builder.AddAttribute(2, "HeaderText", "ID");
            builder.AddAttribute(3, "TextAlign", TextAlign.Left);
            builder.AddAttribute(4, "Width", "100");
            builder.AddAttribute(5, "IsPrimaryKey", true);
            builder.AddAttribute(6, "Visible", false);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(7);
            builder.AddAttribute(8, "Field", "ProductNavigation.Identifier");
            builder.AddAttribute(9, "AllowEditing", false);
            builder.AddAttribute(10, "HeaderText", Loc["Identifier"].Value);
            builder.AddAttribute(11, "TextAlign", TextAlign.Left);
            builder.AddAttribute(12, "Width", "80");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(13);
            builder.AddAttribute(14, "Field", "ProductNavigation.Description");
            builder.AddAttribute(15, "AllowEditing", false);
            builder.AddAttribute(16, "HeaderText", Loc["Description"].Value);
            builder.AddAttribute(17, "TextAlign", TextAlign.Left);
            builder.AddAttribute(18, "Width", "200");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(19);
            builder.AddAttribute(20, "Field", "Price1");
            builder.AddAttribute(21, "HeaderText", Loc["Price"].Value);
            // N2 shows two decimals with group separators, so 1234.5 is shown as 1,234.50.
            builder.AddAttribute(22, "Format", "N2");
            builder.AddAttribute(23, "EditType", EditType.NumericEdit);
            builder.AddAttribute(24, "TextAlign", TextAlign.Right);
            builder.AddAttribute(25, "Width", "80");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(26);
            builder.AddAttribute(27, "Field", "Quantity");
            builder.AddAttribute(28, "HeaderText", Loc["Quantity"].Value);
            builder.AddAttribute(29, "Format", "N2");
            builder.AddAttribute(30, "EditType", EditType.NumericEdit);
            builder.AddAttribute(31, "TextAlign", TextAlign.Right);
            builder.AddAttribute(32, "Width", "80");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(33);
            builder.AddAttribute(34, "Field", "SpecialTaxPercent");
            builder.AddAttribute(35, "HeaderText", Loc["SpecialTax"].Value);
            // The P2 format multiplies by 100, so a stored 0.25 is shown as 25.00 %.
            builder.AddAttribute(36, "Format", "P2");
            builder.AddAttribute(37, "EditType", EditType.NumericEdit);
            builder.AddAttribute(38, "TextAlign", TextAlign.Right);
            builder.AddAttribute(39, "Width", "80");
            builder.CloseComponent();
        }

        /// <summary>
        /// Content of the upload dialog: a heading, a short hint, a single-file uploader, and the
        /// Import and Back buttons.
        /// </summary>
        private void BuildUploadDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h5");
            builder.AddContent(1, Loc["Import prices"].Value);
            builder.CloseElement();

            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "switch-description");
            builder.AddContent(4, Loc["Choose spreadsheet (excel) file with price data for importing"].Value);
            builder.CloseElement();

            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfUploader>(5);
            builder.AddAttribute(6, "ID", "UploadFiles");
            builder.AddAttribute(7, "AllowMultiple", false);
            builder.AddAttribute(8, "AllowedExtensions", ".xlsx, .xls, .xlms, .xml");
            builder.AddAttribute(9, "ShowProgressBar", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(uploader =>
            {
                uploader.OpenComponent<Syncfusion.Blazor.Inputs.UploaderEvents>(0);
                // ValueChange loads the file into fileImport, and OnActionComplete then enables
                // the Import button.
                uploader.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.UploadChangeEventArgs>(this, OnChange));
                uploader.AddAttribute(2, "OnActionComplete", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ActionCompleteEventArgs>(this, ImportControl));
                uploader.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(11, "<br>");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "style", "margin-top: 5px; align-items:center");

            builder.OpenComponent<SfButton>(14);
            builder.AddAttribute(15, "CssClass", "e-success");
            // Because Disabled reads DisableImport at render time, the button follows
            // ImportControl and CloseUpload only when the dialog content is rendered again.
            builder.AddAttribute(16, "Disabled", DisableImport);
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ImportPrices));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(button => button.AddContent(0, Loc["Import"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(19);
            builder.AddAttribute(20, "CssClass", "e-warning");
            builder.AddAttribute(21, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseUpload));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(button => button.AddContent(0, Loc["Back"].Value)));
            builder.CloseComponent();

            builder.CloseElement();

            builder.AddMarkupContent(23, "<br>");
        }
    }
}
