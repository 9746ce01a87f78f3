using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    public partial class ProductGroupPopEdit
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        [Parameter]
        public EventCallback DataChanged { get; set; }

        //local attributes
        private bool IsVisible = false;
        public string ProductGroupId { get; set; }
        private ProductGroup productGroup = new();

        public async Task ShowEditor(string id)
        {
            // Any value other than "new" is taken as the ID of an existing group and fetched from
            // the API.
            if (id != "new")
            {
                //set the local selected id from the passed value
                ProductGroupId = id;

                //retrieve the selected id's record
                var selectedProductGroup = await Http.GetFromJsonAsync<ProductGroup>("/api/productgroups/{" + ProductGroupId + "}");

                //set the editors local record with the retrieved record
                productGroup = selectedProductGroup;
            }
            else
            {
                // ProductGroupId keeps the mode: ValidSubmit checks it to choose create or update,
                // and deleteProductGroup to decide whether delete may run.
                ProductGroupId = id;
                // A fresh instance, so values from the last opened group don't appear in the new
                // form.
                productGroup = new ProductGroup();
            }

            IsVisible = true;
            // Called by the parent, not from this component's own event, so a render must be
            // requested for the dialog to open.
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            //save it to the server
            if (ProductGroupId != "new")
            {
                //by convention, we pass the id as the first item, then the record to be updated
                var updateResult = await Http.PutAsJsonAsync($"/api/productgroups/{productGroup.ID}", productGroup);

                if (updateResult.IsSuccessStatusCode == true)
                {
                    //invoke the data changed event for the parent to refresh
                    await DataChanged.InvokeAsync(null);

                    //close the parent popup
                    IsVisible = false;
                }
                else
                {
                    await dialogService.ShowDialog<string>("alert-dialog", "Error on Save." + ";Alert");
                }
            }
            else
            {
                string APIPath = "api/productgroups";

                // Only a success status closes the dialog; on failure it stays open with the typed
                // values.
                var findResult = await Http.PostAsJsonAsync(APIPath, productGroup);

                if (findResult.IsSuccessStatusCode == true)
                {
                    //pass the data back with update set
                    await DataChanged.InvokeAsync(null);

                    //close the parent popup
                    IsVisible = false;
                }
                else
                {
                    await dialogService.ShowDialog<string>("alert-dialog", "Error on Save. Please ensure unique value for ID." + ";Alert");
                }
            }

            // Runs after both paths, so the cache is reloaded even when the create failed.
            StateHasChanged();

            //reintialize the application data productgroup cache
            appData.ProductGroupCache = await Http.GetFromJsonAsync<ProductGroup[]>("api/productgroups");
        }

        /// <summary>
        /// when the user hits delete on the edit popup
        /// </summary>
        protected async Task deleteProductGroup()
        {
            //protect the picklist, which should NEVER have an id of "new"
            if (ProductGroupId != "new")
            {
                //confirm with a popup
                string result = await dialogService.ShowDialog<string>("confirm-dialog", (Loc["Areyousureyouwanttodelete"] + " '" + productGroup.GroupName + "'?;" + Loc["Confirm"]));
                //if the result is ok, remove the product group, otherwise do nothing.
                if (result == "ok")
                {
                    await Http.DeleteAsync(@"/api/productgroups/" + ProductGroupId);
                    await DataChanged.InvokeAsync(null);
                    //close the parent popup
                    IsVisible = false;
                }
            }
        }

        private void cancel()
        {
            // Edits are bound to a copy fetched by ShowEditor, so closing sends nothing to the
            // server and the grid rows keep their values.
            IsVisible = false;
            StateHasChanged();
        }
    }
}
