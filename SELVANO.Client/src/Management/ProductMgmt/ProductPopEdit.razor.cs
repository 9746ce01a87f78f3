/*
 * A popup editor for one product, its image and its product-placed custom (udef) field values.
 * ShowEditor must run first: it resets the state, loads the custom field definitions, and then
 * either loads the stored product, image and udef row or builds a new product with a client-made
 * Guid and posts an empty udef row for it. It then makes the editor visible. OnChange puts an
 * uploaded file into DocStore and the preview URL. ValidSubmit writes the edited field values back
 * onto the udef object by reflection, then saves the udef row, the document, then the product, and
 * raises DataChanged. The value "new" in ProductId switches every save and delete path between
 * insert and update.
 */
using Blazored.LocalStorage;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Color = System.Drawing.Color;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    public partial class ProductPopEdit
    {
        #region Dependency injection
        [Inject] private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject] SfDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Shared app-wide caches: ShowEditor fills UnitCache and ProductGroupCache only while they
        /// are null, and GetUdefListValues reads CustomLists.
        /// </summary>
        [Inject] SELVANO.Client.Services.AppData appData { get; set; }
        #endregion

        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Raised after an update, a successful add, a delete or an image removal, so the parent
        /// can reload its data.
        /// </summary>
        [Parameter] public EventCallback DataChanged { get; set; }

        private SfUploader SfUploader;
        /// <summary>
        /// Holds the id given to ShowEditor; "new" marks a product that is not stored yet, and
        /// ValidSubmit and deleteProduct branch on it.
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// Set true only at the end of ShowEditor; set false by saving, deleting, removing the
        /// image, cancelling or a failed product load.
        /// </summary>
        private bool IsVisible { get; set; }

        private SfUploader Uploader { get; set; }

        private bool HasImage { get; set; }

        /// <summary>
        /// Reset to false by ShowEditor and set true at the start of ValidSubmit; TransferAction
        /// returns it.
        /// </summary>
        private bool addOrUpdated { get; set; }

        /// <summary>
        /// The id generated for a new product, used to post and fetch its udef row before the
        /// product itself is saved.
        /// </summary>
        private Guid guid { get; set; }

        /// <summary>
        /// Image record for the product: replaced by an empty instance on each ShowEditor, filled
        /// by loading or uploading, and posted or put by ValidSubmit.
        /// </summary>
        DocumentStore DocStore { get; set; } = new DocumentStore();
        /// <summary>
        /// Preview data URL built from the image type and its base64 bytes, e.g. type "png" gives
        /// "data:image/png;base64,...".
        /// </summary>
        public string UploadedImageUrl { get; set; } = string.Empty;

        private SfToast Toast { get; set; }

        #region properties
        private Product product { get; set; } = new Product();
        #endregion

        #region properties
        /// <summary>
        /// Used only to call GetUdefValues, which pairs the udef row's values with the custom field
        /// definitions.
        /// </summary>
        private Field fields { get; set; } = new Field();

        private List<SELVANO.Shared.Models.CustomFields>? ProductCustomFields { get; set; }

        private ProductUdef productUdefValues { get; set; } //Values for existing product

        /// <summary>
        /// ValidSubmit writes these edited entries back onto productUdefValues by matching each
        /// UdefFieldType to a property name.
        /// </summary>
        private List<SELVANO.Shared.Models.Field> productCustomFieldsWithValues { get; set; } //List of product category udef fields with values for existing product
        #endregion

        /// <summary>
        /// Laver UdefProduct row for den opdaterede product
        /// </summary>
        /// <param name="id">Product ID</param>
        /// <returns></returns>
        public async Task ShowEditor(string id)
        {
            // Posted only when the product is new or its udef row cannot be fetched; only
            // ProductId is set on it.
            ProductUdef newUdef = new ProductUdef();
            // These resets keep the previous product's image and field values from appearing in
            // this one.
            UploadedImageUrl = string.Empty;
            DocStore = new DocumentStore();
            productCustomFieldsWithValues = new List<Field>();

            // Get enabled Product Custom Fields
            try
            {
                // Only a NullReferenceException is caught here; any other failure of this request
                // leaves ShowEditor through the exception.
                var customFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (customFields != null)
                {
                    // Keeps only definitions whose placement is exactly "Produkt"; the match is
                    // case-sensitive.
                    ProductCustomFields = customFields.Where(field => field.FieldPlacement == "Produkt").ToList();
                }
            }
            catch (NullReferenceException ex)
            {
                Console.WriteLine(ex.Message);
            }

            //id = "new" when new product
            if (id != "new")
            {
                ProductId = id;
                try
                {
                    // If this request throws, product keeps its earlier value, and the catch below
                    // detects that because that product's ID differs from ProductId.
                    product = await Http.GetFromJsonAsync<Product>("/api/products/{" + ProductId + "}");

                    //Henter DocStore object hvis der er en relation til den opdaterede product
                    if (product.DocumentStoreId != null)
                    {
                        var document = await Http.GetFromJsonAsync<DocumentStore>("/api/documentstores/" + product.DocumentStoreId.ToString());
                        if (document != null)
                        {
                            DocStore = document;
                            product.DocumentStoreId = DocStore.ID;
                            UploadedImageUrl = "data:image/" + DocStore.Type + ";base64," + Convert.ToBase64String(DocStore.FileData);
                        }
                        // Set whenever the product references a document store, even when that
                        // fetch returned null.
                        HasImage = true;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    // Only a failed product load closes the editor; a missing image still lets
                    // the product open.
                    if (product?.ID.ToString() != ProductId)
                    {
                        IsVisible = false;
                        StateHasChanged();
                        return;
                    }
                }
                try
                {
                    // If fetching the row throws, the catch creates the missing row and fetches it
                    // again.
                    var response = await Http.GetFromJsonAsync<ProductUdef>("api/productudef/" + ProductId);
                    if (response != null)
                    {
                        productUdefValues = response;
                        productCustomFieldsWithValues = fields.GetUdefValues<ProductUdef>(productUdefValues, ProductCustomFields);
                    }
                }
                catch (Exception ex)
                {
                    string e = ex.Message;
                    //  Udef fields ikke koblet på Udef category. Vi må oprette en ny linje i UdefProduct med product Id og
                    // opdatere editor feltet med værdierne fra den tilhørende udef felt kategori 
                    newUdef.ProductId = Guid.Parse(id);
                    await Http.PostAsJsonAsync("api/productudef", newUdef);
                    // Re-fetching after the post makes productUdefValues the stored row rather
                    // than the local object.
                    var response = await Http.GetFromJsonAsync<ProductUdef>("api/productudef/" + newUdef.ProductId.ToString());
                    if (response != null && ProductCustomFields != null)
                    {
                        productUdefValues = response;
                        productCustomFieldsWithValues = fields.GetUdefValues<ProductUdef>(productUdefValues, ProductCustomFields);
                    }
                }
            }
            else
            {
                ProductId = id;
                product = new Product();
                product.Active = true;
                product.CRMAvailable = true;
                product.CostBase = 0;
                // The id is generated on the client so the udef row can reference the product
                // before ValidSubmit posts it.
                product.ID = Guid.NewGuid();
                guid = product.ID;
                newUdef.ProductId = guid;
                await Http.PostAsJsonAsync("api/productudef", newUdef);
                var response = await Http.GetFromJsonAsync<ProductUdef>("api/productudef/" + guid.ToString());
                if (response != null)
                {
                    productUdefValues = response;
                    productCustomFieldsWithValues = fields.GetUdefValues<ProductUdef>(productUdefValues, ProductCustomFields);
                }
            }

            // get if missing all data to dropdowns
            if (appData.UnitCache == null)
            {
                appData.UnitCache = await Http.GetFromJsonAsync<Unit[]?>("api/units");
            }
            if (appData.ProductGroupCache == null)
            {
                appData.ProductGroupCache = await Http.GetFromJsonAsync<ProductGroup[]?>("api/productgroups");
            }
            addOrUpdated = false;
            IsVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// Reports whether ValidSubmit has run since the last ShowEditor.
        /// </summary>
        public bool TransferAction()
        {
            return addOrUpdated;
        }

        /// <summary>
        /// Getting custom list values
        /// </summary>
        /// <param name="listname"></param>
        /// <returns></returns>
        protected List<string> GetUdefListValues(string listname)
        {
            List<string> values = new List<string>();
            List<CustomListItem> listItems = new List<CustomListItem>();
            CustomLists customlist = new CustomLists();
            // Finds the list by its exact name; if no list has that name, an empty list is
            // returned.
            customlist = appData.CustomLists.FirstOrDefault(u => u.ListName == listname);
            if (customlist != null)
            {
                // ListValues holds a JSON array of CustomListItem; each item's Itemname is added
                // in array order.
                listItems = JsonSerializer.Deserialize<List<CustomListItem>>(customlist.ListValues);
                foreach (var item in listItems)
                {
                    values.Add(item.Itemname);
                }
            }
            return values;
        }

        /// <summary>
        /// Runs on a valid form. It saves the udef values first, then the image document, then the
        /// product, so the product's DocumentStoreId points at an already-sent document. The toast
        /// is shown and the editor closed on every path.
        /// </summary>
        protected async Task ValidSubmit()
        {
            addOrUpdated = true;
            string url = "";
            {
                // With no product custom fields, no udef request is sent at all.
                if (productCustomFieldsWithValues.Count > 0)
                {
                    foreach (var field in productCustomFieldsWithValues)
                    {
                        // UdefFieldType names a property on ProductUdef; a field that matches no
                        // property is skipped.
                        PropertyInfo prop = productUdefValues.GetType().GetProperty(field.UdefFieldType);
                        if (prop != null)
                        {
                            // String fields (names starting "Str") that are null or empty become
                            // "", so the branch below writes an empty string and clears the stored
                            // text.
                            if (field.UdefFieldType.StartsWith("Str") && string.IsNullOrEmpty(field.UdefValueString))
                            {
                                field.UdefValueString = "";
                            }
                            // The first non-null of string, int, float and DateTime is written; a
                            // non-string field with all four null leaves the stored value
                            // unchanged.
                            if (field.UdefValueString != null)
                            {
                                prop.SetValue(productUdefValues, field.UdefValueString);
                            }
                            else if (field.UdefValueInt != null)
                            {
                                prop.SetValue(productUdefValues, field.UdefValueInt);
                            }
                            else if (field.UdefValueFloat != null)
                            {
                                prop.SetValue(productUdefValues, field.UdefValueFloat);
                            }
                            else if (field.UdefValueDateTime != null)
                            {
                                prop.SetValue(productUdefValues, field.UdefValueDateTime);
                            }
                        }
                    }
                    // For a new product ProductId is still "new", so the id generated in
                    // ShowEditor is used instead.
                    if (await Http.PutAsJsonAsync("/api/productudef/{" + (ProductId != "new" ? ProductId : product.ID.ToString()) + "}", productUdefValues) == null)
                    { await Http.PostAsJsonAsync("/api/productudef", productUdefValues); }
                }
            }
            if (ProductId != "new")
            {
                // Insert documentstore if new.
                if (DocStore.FileData != null && product.DocumentStoreId == null)
                {
                    DocStore.ID = Guid.NewGuid();
                    url = "api/documentstores";
                    await Http.PostAsJsonAsync(url, DocStore);
                    // Links the product to the new document before the product is put.
                    product.DocumentStoreId = DocStore.ID;
                }
                else
                {
                    url = "api/documentstores";
                    await Http.PutAsJsonAsync(url, DocStore);
                }

                await Http.PutAsJsonAsync($"/api/products/{product.ID}", product);
                await DataChanged.InvokeAsync();
                Toast.Content = "Updated product: " + product.Description;
            }
            else
            {
                // Insert documentstore if new.
                if (DocStore.FileData != null)
                {
                    DocStore.ID = Guid.NewGuid();
                    url = "api/documentstores";
                    await Http.PostAsJsonAsync(url, DocStore);
                    product.DocumentStoreId = DocStore.ID;
                }

                url = "api/products";
                // Only a successful post raises DataChanged; a failure closes the editor and shows
                // an alert.
                if ((await Http.PostAsJsonAsync(url, product)).IsSuccessStatusCode)
                {
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
                else
                {
                    IsVisible = false;
                    await dialogService.AlertAsync("Error on Save!");
                }
                // With a null description the toast keeps whatever content it had before.
                if (product.Description != null)
                {
                    Toast.Content = "Added product: " + product.Description;
                }
            }
            // Shown on every path, including after a failed add.
            await Toast.ShowAsync();
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Does nothing for an unsaved product; otherwise it asks once, asks again when checkuse
        /// reports the product in use, then deletes the document store and then the product.
        /// </summary>
        protected async Task deleteProduct()
        {
            if (ProductId != "new")
            {
                if (!await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + product.Identifier + "'?"))
                    return;
                else
                {
                    bool result = await Http.GetFromJsonAsync<bool>("/api/products/checkuse/" + ProductId);
                    if (result)
                        if (!await dialogService.ConfirmAsync(Loc["Product has been used, - stil want to delete "] + " '" + product.Identifier + "'?"))
                        return;
                }
                await Http.DeleteAsync("/api/documentstores/" + product.DocumentStoreId.ToString());
                await Http.DeleteAsync("/api/products/" + ProductId);
                await DataChanged.InvokeAsync();
                Toast.Content = "Succesfully deleted" + product.Description;
                await Toast.ShowAsync();
                IsVisible = false;
            }
        }
        /// <summary>
        /// Only clears the product's link to its image and saves the product; this method sends no
        /// delete for the document store record.
        /// </summary>
        protected async Task removeimage()
        {
            if (!await dialogService.ConfirmAsync(Loc["Areyousureyouwanttoremoveimagefrom"] + " '" + product.Identifier + "'?"))
                return;
            product.DocumentStoreId = null;
            await Http.PutAsJsonAsync($"/api/products/{product.ID}", product);
            await DataChanged.InvokeAsync();

            Toast.Content = "Image succesfully removed";
            await Toast.ShowAsync();
            IsVisible = false;
        }
        /// <summary>
        /// Clearing FileData first means a failed read leaves no file to save. With several files,
        /// the last one read wins.
        /// </summary>
        private async void OnChange(UploadChangeEventArgs args)
        {
            DocStore.FileData = null;
            try
            {
                foreach (var file in args.Files)
                {
                    using (MemoryStream fileContent = new MemoryStream())
                    {
                        // A maxAllowedSize of long.MaxValue lifts the browser stream size limit,
                        // so the whole file is read into memory.
                        await file.File.OpenReadStream(maxAllowedSize: (long.MaxValue)).CopyToAsync(fileContent);
                        var val = fileContent.ToArray();
                        DocStore.FileData = val;
                        // The type is stored with a leading dot, while the preview URL uses it
                        // without the dot.
                        DocStore.Type = "." + file.FileInfo.Type;
                        UploadedImageUrl = "data:image/" + file.FileInfo.Type + ";base64," + Convert.ToBase64String(val);
                    }
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Closes the editor without saving; addOrUpdated keeps its value, so TransferAction still
        /// reports false unless a submit happened.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
