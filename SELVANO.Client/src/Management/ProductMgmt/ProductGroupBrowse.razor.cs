/*
 * Lists product groups in a grid filled from the productgroups API. Clicking a row or the add
 * toolbar button opens the child pop-up editor, passing either the row's id or "new". The first
 * load and the refresh both fetch the whole array. A failure on first load is shown in an alert
 * dialog, but a failure on refresh is not caught.
 */
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    [Route("/productgroup/browse")]
    public partial class ProductGroupBrowse
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        private HttpClient http { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        SfGrid<ProductGroup> Grid;
        private ProductGroup[] productGroups;
        private string ApiAddress;
        ProductGroupPopEdit productGroupPopEdit;
        /// <summary>
        /// gets the data from the API
        /// </summary>
        protected async Task RefreshGrid()
        {
            // A failed request throws to the caller, unlike the same call in OnInitializedAsync.
            var tempList = await http.GetFromJsonAsync<ProductGroup[]>("api/productgroups");
            productGroups = tempList;

            // StateHasChanged queues a re-render with the new array, and Grid.Refresh then redraws
            // the grid's rows.
            StateHasChanged();
            await Grid.Refresh();
        }

        /// <summary>
        /// adding a new productGroup
        /// </summary>
        protected async Task addProductGroup()
        {
            // The editor reads "new" as a request to create a record rather than load one.
            await productGroupPopEdit.ShowEditor("new");
        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Any item id other than "refresh" or "add" is ignored.
            switch (args.Item.Id)
            {
                case "refresh":
                    await RefreshGrid();
                    break;
                case "add":
                    await addProductGroup();
                    break;
            }
        }

        public void Back()
        {
            NavigationManager.NavigateTo("productmgmt", false, false);
        }

        public async Task RecordClickHandler(RecordClickEventArgs<ProductGroup> args)
        {
            //get the selected rows id (count 1) and pass to the child popedit
            Guid ProductGroupId = args.RowData.ID;
            // The Guid goes as a string so editing and creating share the ShowEditor entry point.
            await productGroupPopEdit.ShowEditor(ProductGroupId.ToString());
        }

        /// <summary>
        /// initalize the product groups list
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            //alert the user of the failure
            try
            {
                var tempList = await http.GetFromJsonAsync<ProductGroup[]>("api/productgroups");
                productGroups = tempList;
                StateHasChanged();
            }
            catch (Exception E)
            {
                // The text is in message;title form, so the exception is the message and Alert the
                // title.
                await dialogService.ShowDialog<string>("alert-dialog", E.ToString() + ";Alert");
                // After a failed load, productGroups keeps its earlier value, which is null on
                // first load.
                return;
            }
        }
    }
}
