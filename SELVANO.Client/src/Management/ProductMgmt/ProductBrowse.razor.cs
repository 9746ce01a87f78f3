/*
 * Backs the product management page, which shows products in a grid with extra custom-field
 * columns, opens a popup editor for one product, imports products from an xlsx file and exports
 * the grid to Excel. On start it loads the products sorted by identifier, the document store
 * records they point to, the custom field definitions for products and the user-defined value
 * records, then refreshes and sorts the grid. Toolbar clicks go through toolbarClicked, and row
 * clicks and adds open productPopEdit. After each editor call, Refresh reloads the udef values,
 * the grid and the document stores. An import has two steps: OnChange reads the chosen file into
 * fileImport, then Save posts it and reloads the data.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using System.IO;
using System.Net.Http.Headers;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    public partial class ProductBrowse
    {
        [Inject] protected IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] protected AppData appData { get; set; }
        [Inject] protected HttpClient Http { get; set; }
        [Inject] protected NavigationManager navigationManager { get; set; }

        /// <summary>
        /// productUdefValues holds the udef record of the product last passed to FindUdef, and
        /// productCustomFieldsWithValues holds the field list built from it.
        /// </summary>
        ProductUdef productUdefValues = new ProductUdef();
        List<ProductUdef> udefValuesList = new List<ProductUdef>();
        List<ProductUdef> udefExcel = new List<ProductUdef>();
        List<ProductUdef> udefExcelNew = new List<ProductUdef>();
        List<Field> productCustomFieldsWithValues = new List<Field>();
        /// <summary>
        /// Serves only as the object whose GetUdefValues method pairs a udef record with the custom
        /// field definitions.
        /// </summary>
        Field fields = new Field();

        /// <summary>
        /// Stays null until the custom field request in OnInitializedAsync returns a result.
        /// </summary>
        List<CustomFields> ProductCustomFields;

        List<DocumentStore> documentStoreList = new List<DocumentStore>();


        List<Product> productList = new List<Product>();
        List<Product> productsExcel = new List<Product>();
        List<Product> productsExcelNew = new List<Product>();
        List<ProductGroup> productGroupList = new List<ProductGroup>();
        List<Unit> UnitList = new List<Unit>();
        Product[] products;
        public bool ColumnsLoaded = false;
        public bool Loading = false;
        public bool ExportingToExcel = false;
        public bool Importing = false;

        public bool UploadVisible = false;

        FileImport fileImport = new FileImport();

        // Create grid reference
        public SfGrid<Product> Grid;
        /// <summary>
        /// Reference to the popup editor component; ShowEditor opens it and TransferAction reports
        /// whether it added or changed a product.
        /// </summary>
        ProductPopEdit productPopEdit;
        bool addedOrUpdated = false;
        Pricelist pricelist { get; set; }
        Guid? pricelistId;
        /// <summary>
        /// A non-null value starts a pricelist fetch without awaiting it, so the setter returns
        /// before pricelist is filled and the page re-renders when the fetch ends. A null value
        /// clears pricelist at once.
        /// </summary>
        public Guid? PricelistId
        {
            get { return pricelistId; }
            set
            {
                pricelistId = value;
                if (value != null)
                {
                    GetPricelistData((Guid)value);
                }
                else
                {
                    SetPricelistNull();
                }
            }
        }

        protected async Task GetPricelistData(Guid pricelistid)
        {
            pricelist = await Http.GetFromJsonAsync<Pricelist>("/api/pricelists/" + pricelistid);
            this.StateHasChanged();
        }

        protected void SetPricelistNull()
        {
            pricelist = null;
            this.StateHasChanged();
        }


        /// <summary>
        /// Appends the odproducts OData path, with product group and unit navigation expanded, to
        /// the client's base address. BaseAddress must be set and absolute.
        /// </summary>
        private string GetOdataAddress()
        {
            string address = Http.BaseAddress.AbsoluteUri +
                "odata/" +
                "odproducts?" +
                "$expand=productgroupnavigation, " +
                "unitnavigation";
            return address;
        }

        protected override async Task OnInitializedAsync()
        {
            products = await Http.GetFromJsonAsync<Product[]>("api/products");


            if (products != null)
            {
                productList = products.OrderBy(p => p.Identifier).ToList();

                // Sends one request per product that has a DocumentStoreId, one after another.
                // Products sharing a store add that store to the list more than once.
                foreach (Product p in productList)
                {
                    if (p.DocumentStoreId != null)
                    {
                        var docStore = await Http.GetFromJsonAsync<DocumentStore>("api/documentstores/" + p.DocumentStoreId);
                        if (docStore != null)
                        {
                            documentStoreList.Add(docStore);
                        }
                    }
                }
                // If either request below throws, the catch branch posts an empty udef record for
                // the first product, then reads it back and fills the custom field values from it.
                try
                {
                    var fileVisibility = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                    if (fileVisibility != null)
                    {
                        // Only definitions placed on "Produkt" become product columns.
                        ProductCustomFields = fileVisibility.Where(field => field.FieldPlacement == "Produkt").ToList();
                    }

                    var productUdefs = await Http.GetFromJsonAsync<ProductUdef[]>("api/productudef");

                    if (productUdefs != null)
                    {
                        udefValuesList = productUdefs.ToList();
                    }
                }
                catch
                {
                    ProductUdef newProductUdef = new ProductUdef()
                    {
                        ProductId = products[0].ID
                    };
                    var response = await Http.PostAsJsonAsync("api/productudef", newProductUdef);

                    var checkUdef = await Http.GetFromJsonAsync<ProductUdef>("api/productudef/" + products[0].ID);
                    if (checkUdef != null)
                    {
                        productUdefValues = checkUdef;
                        productCustomFieldsWithValues = fields.GetUdefValues<ProductUdef>(productUdefValues, ProductCustomFields);
                    }
                }

                // The grid calls come after all data has loaded, so the grid must already be
                // rendered and bound to Grid by then.
                ColumnsLoaded = true;
                await Grid.Refresh();
                await Grid.AutoFitColumnsAsync();
                await Grid.SortColumnAsync("Identifier", SortDirection.Ascending);
            }


            // Page history is reset so that this page is its only entry.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
        }

        /// <summary>
        /// Rebuilds the document store list only when the editor reports an add or update. The new
        /// list is built separately and swapped in at the end. productList is replaced here without
        /// the identifier sort used at start.
        /// </summary>
        protected async Task RefreshDocumentStoreList()
        {
            addedOrUpdated = productPopEdit.TransferAction();
            if (addedOrUpdated == true)
            {
                List<DocumentStore> refreshedList = new();
                var prod = await Http.GetFromJsonAsync<Product[]>("api/products");
                if (prod != null)
                {
                    productList = prod.ToList();

                    foreach (Product p in productList)
                    {
                        if (p.DocumentStoreId != null)
                        {
                            var docStore = await Http.GetFromJsonAsync<DocumentStore>("api/documentstores/" + p.DocumentStoreId);
                            if (docStore != null)
                            {
                                refreshedList.Add(docStore);
                            }
                        }
                    }
                }
                documentStoreList = refreshedList;
            }
        }

        /// <summary>
        /// Finds the cached udef record for product id. If none exists, it adds a placeholder with
        /// that ProductId to the cache and starts CreateUdef without awaiting it, so the call
        /// returns at once with empty values. Either way, it builds productCustomFieldsWithValues
        /// from the chosen record and ProductCustomFields.
        /// </summary>
        public void FindUdef(Guid id)
        {
            productUdefValues = udefValuesList.FirstOrDefault(u => u.ProductId == id);

            if (productUdefValues == null)
            {

                var newUdef = new ProductUdef() { ProductId = id };
                // The new record is cached at once and stored in the background, so later renders
                // reuse it instead of posting again.
                udefValuesList.Add(newUdef);
                // The discarded task posts in the background, and any exception it throws is not
                // observed here.
                _ = CreateUdef(newUdef);
                var checkUdef = newUdef;

                if (checkUdef != null)
                {
                    productUdefValues = checkUdef;
                    productCustomFieldsWithValues = fields.GetUdefValues<ProductUdef>(productUdefValues, ProductCustomFields);
                }

            }

            productCustomFieldsWithValues = fields.GetUdefValues<ProductUdef>(productUdefValues, ProductCustomFields);
        }

        /// <summary>
        /// Posts the record, reads the stored version back and swaps it in for the placeholder by
        /// reference. If Refresh has replaced udefValuesList in the meantime, IndexOf returns -1
        /// and only the re-render happens.
        /// </summary>
        private async Task CreateUdef(ProductUdef newUdef)
        {
            await Http.PostAsJsonAsync("api/productudef", newUdef);
            var stored = await Http.GetFromJsonAsync<ProductUdef>("api/productudef/" + newUdef.ProductId);
            if (stored != null)
            {
                int index = udefValuesList.IndexOf(newUdef);
                if (index >= 0)
                {
                    udefValuesList[index] = stored;
                }
                StateHasChanged();
            }
        }

        /// <summary>
        /// Returns the first non-null value in the order string, int, float. For example, a field
        /// with a null string and UdefValueInt 5 gives "5". A null field, or one with no value,
        /// gives an empty string.
        /// </summary>
        public string GetValue(SELVANO.Shared.Models.Field field)
        {
            if (field is not null)
            {
                if (field.UdefValueString is not null)
                {
                    return field.UdefValueString;
                }
                else if (field.UdefValueInt is not null)
                {
                    return field.UdefValueInt.ToString()!;
                }
                else if (field.UdefValueFloat is not null)
                {
                    return field.UdefValueFloat.ToString()!;
                }
            }
            return string.Empty;
        }

        public async Task RecordClickHandler(RecordClickEventArgs<Product> args)
        {

            Guid id = args.RowData.ID;
            // The editor is keyed by the product id as a string. The page is refreshed after
            // ShowEditor completes.
            await productPopEdit.ShowEditor(id.ToString());
            await Refresh();

        }
        public async Task addProduct()
        {
            // "new" tells the editor to create a product instead of loading one.
            await productPopEdit.ShowEditor("new");
            await Refresh();
        }

        /// <summary>
        /// Loads the product groups and units used by the upload dialog before showing it. A null
        /// response leaves the matching list null.
        /// </summary>
        public async Task importProduct()
        {
            List<ProductGroup> prodgrlist = await Http.GetFromJsonAsync<List<ProductGroup>>("api/productgroups");
            productGroupList = prodgrlist;

            List<Unit> unitlist = await Http.GetFromJsonAsync<List<Unit>>("api/units");
            UnitList = unitlist;


            UploadVisible = true;
        }

        /// <summary>
        /// Keeps the old udef list when the request returns null. RefreshDocumentStoreList runs
        /// last and depends on the editor's TransferAction result.
        /// </summary>
        public async Task Refresh()
        {
            // The custom-field cells look values up in udefValuesList, so it is read again with the rows.
            udefValuesList = (await Http.GetFromJsonAsync<ProductUdef[]>("api/productudef"))?.ToList() ?? udefValuesList;
            await Grid.Refresh();
            await RefreshDocumentStoreList();
            StateHasChanged();
        }



        /// <summary>
        /// Builds the export columns from the grid's columns and rewrites each header as a tag. A
        /// custom field header such as Color becomes "&lt;udef:Color&gt;", and a plain header such
        /// as Name becomes "&lt;name&gt;". Hidden columns and the image column are left out, and
        /// the export is built from the columns that remain.
        /// </summary>
        async Task ExcelExport()
        {
            ExportingToExcel = true;
            var properties = new ExcelExportProperties();
            ExcelTheme theme = new ExcelTheme();
            properties.FileName = "products.xlsx";
            // Also export template column
            properties.IncludeTemplateColumn = true;
            
            List<GridColumn> excelcols = new();
            foreach (var c in Grid.Columns)
            {
                string hText = c.HeaderText;
                // The header must match a custom field name exactly, case included.
                // ProductCustomFields must be loaded at this point.
                if (ProductCustomFields.Any(cf => cf.FieldName == hText))
                {
                    // Customfield
                    hText = "<udef:" + hText + ">";
                }
                else
                {
                    // plain field
                    hText = "<" + hText.ToLower() + ">";
                }
                if (c.Visible && hText != "<image>")
                {
                    excelcols.Add(new GridColumn() { Field = c.Field, HeaderText = hText, Width = c.Width });

                }
            }

            properties.Columns = excelcols;



            await Grid.ExportToExcelAsync(properties);
            ExportingToExcel = false;
        }

        /// <summary>
        /// Writes the two boolean columns as 1 or 0 in the sheet. A null value compares unequal to
        /// true, so it is written as 0.
        /// </summary>
        public void ExcelQueryCellInfoHandler(ExcelQueryCellInfoEventArgs<Product> args)
        {
            if (args.Column.Field == "Active")
            {
                args.Cell.Value = @args.Data.Active == true ? 1 : 0;
            }
            else if (args.Column.Field == "CRMAvailable")
            {
                args.Cell.Value = @args.Data.CRMAvailable == true ? 1 : 0;
            }
        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Item ids come from the toolbar markup. Ids that match no case are ignored.
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    await addProduct();
                    break;
                case "import":
                    await importProduct();
                    break;
                case "columns":
                    await Grid.OpenColumnChooserAsync(400, 20);
                    break;
                case "Grid_excelexport":
                    await ExcelExport();
                    break;
            }
        }

        /// <summary>
        /// The checkbox is tri-state: true or false filters the Active column, and null removes
        /// that filter. OnAvailableValueChange does the same for CRMAvailable.
        /// </summary>
        async Task OnActiveValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("Active", "equal", args.Checked);
            }
            else
            {
                await Grid.ClearFilteringAsync("Active");
            }
        }

        async Task OnAvailableValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("CRMAvailable", "equal", args.Checked);
            }
            else
            {
                await Grid.ClearFilteringAsync("CRMAvailable");
            }
        }

        public void CloseUpload()
        {
            UploadVisible = false;
        }



        /// <summary>
        /// Reads only the first selected file. Loading is set while it works.
        /// </summary>
        async Task OnChange(Syncfusion.Blazor.Inputs.UploadChangeEventArgs args)
        {
            Loading = true;
            using (var stream = new MemoryStream())
            {
                await args.Files[0].File.OpenReadStream(long.MaxValue).CopyToAsync(stream);
            }
            // Input is cleared first, so a read that fails in the try block leaves it null instead
            // of keeping an earlier file's bytes.
            fileImport.Input = null;
            
            try
            {
                fileImport.FileName = args.Files[0].File.Name;

                // Reads at most 8000000 bytes. A larger file makes OpenReadStream throw, and the
                // empty catch swallows it.
                fileImport.Input = await new StreamContent(args.Files[0].File.OpenReadStream(8000000)).ReadAsByteArrayAsync();
                fileImport.InputType = "xlsx";

            }
            catch
            {
            }
            this.StateHasChanged();
            Loading = false;
        }
        private void Back()
        {
            // Navigates to the product management route without forcing a reload.
            this.navigationManager.NavigateTo($"/productmgmt", false, false);
        }

        /// <summary>
        /// Posts the imported file, closes the upload dialog, then reloads the products sorted by
        /// identifier and the udef values. Refresh, the column fit and the identifier sort run
        /// afterwards. As an async void method, it cannot be awaited by its caller.
        /// </summary>
        private async void Save()
        {
            Importing = true;
            var response = await Http.PostAsJsonAsync("/api/Products/ImportProducts", fileImport);
            Importing = false;
            UploadVisible = false;
            var prod = await Http.GetFromJsonAsync<Product[]>("api/products");
            products = prod;


            if (products != null)
            {
                productList = products.OrderBy(p => p.Identifier).ToList();
            }
            var productUdefsRefresh = await Http.GetFromJsonAsync<ProductUdef[]>("api/productudef");

            if (productUdefsRefresh != null)
            {
                udefValuesList = productUdefsRefresh.ToList();
            }

            StateHasChanged();
            await Refresh();
            await Grid.AutoFitColumnsAsync();
            await Grid.SortColumnAsync("Identifier", SortDirection.Ascending);
        }
    }
}
