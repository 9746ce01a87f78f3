/*
 * Lists task categories from the API in a grid and opens an edit dialog, either for a new record
 * or for the row that was clicked. Both entry points set ShowEditDialog first, then wait until the
 * embedded edit form exists before telling it which record to load. The edit form closes the
 * dialog by calling CloseEditDialog. RefreshGrid reloads the data and redraws the grid.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Setup.ActTaskCategorySetup
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Config")]
    [Route("/taskcategory/browse")]

    public partial class ActTaskCategoryBrowse : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }


        SfGrid<ActTaskCategory> Grid { get; set; }
        ActTaskCategory[] ActTaskCategories { get; set; }
        string ApiAddress { get; set; }

        private SfDialog ActTaskCategoryEditDlg { get; set; }
        private ActTaskCategoryEditForm actTaskCategoryEditForm { get; set; }
        /// <summary>
        /// CloseEditDialog resets this flag and calls StateHasChanged, so the page re-renders with
        /// the dialog hidden.
        /// </summary>
        public bool ShowEditDialog { get; set; } = false;
        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();
        }
        public void Back()
        {
            NavigationManager.NavigateTo("setup", false);
        }
        /// <summary>
        /// Fetches the full list again and re-renders so the grid binds the new array, then calls
        /// Grid.Refresh; Grid must already have been assigned.
        /// </summary>
        protected async Task RefreshGrid()
        {
            ActTaskCategories = await Http.GetFromJsonAsync<ActTaskCategory[]>($"api/ActTaskCategories");
            StateHasChanged();
            await Grid.Refresh();
        }
        public async Task addActTaskCategory()
        {
            ShowEditDialog = true;
            // The form reference only appears after rendering, so this polls every 200 ms until it
            // is set; SetActTaskCategory is therefore never called on null.
            do
            {
                await Task.Delay(200);
            } while (actTaskCategoryEditForm == null);
            // An empty id tells the form to start a new record instead of loading one.
            await actTaskCategoryEditForm.SetActTaskCategory("");
        }
        public async Task RecordClickHandler(RecordClickEventArgs<ActTaskCategory> args)
        {
            var Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (actTaskCategoryEditForm == null);
            // The row's ID, sent as a string, makes the form load that record and edit it.
            await actTaskCategoryEditForm.SetActTaskCategory(Id.ToString());
        }
        protected override async Task OnInitializedAsync()
        {
            // The grid has no data until this first request completes.
            ActTaskCategories = await Http.GetFromJsonAsync<ActTaskCategory[]>($"api/ActTaskCategories");
        }
    }
}
