/*
 * Edits, creates or deletes a single task category. The mode comes from ActTaskCategoryId: an
 * empty string means create, and any other value means edit. SetActTaskCategory either loads the
 * record or starts a blank one, and ValidSubmit then sends it with PUT or POST. Deleting first
 * asks for confirmation through the dialog service. Save, delete and cancel finish by calling the
 * parent's CloseEditDialog, so ActTaskCategoryBrowseParent must be set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using BlazorDialog;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Setup.ActTaskCategorySetup
{
    public partial class ActTaskCategoryEditForm : ComponentBase
    {
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// Starts as a blank instance, so the form has an object to bind to before
        /// SetActTaskCategory runs.
        /// </summary>
        private ActTaskCategory actTaskCategory = new ActTaskCategory();

        [Parameter]
        public string ActTaskCategoryId { get; set; }
        [Parameter]
        public SfDialog parentDialog { get; set; }
        [Parameter]
        public ActTaskCategoryBrowse ActTaskCategoryBrowseParent { get; set; }
        public async Task SetActTaskCategory(string id)
        {
            ActTaskCategoryId = id;
            // For an empty id no request is made; the form just gets a new blank category.
            if (ActTaskCategoryId != "")
            {
                var ret = await Http.GetFromJsonAsync<ActTaskCategory>($"/api/ActTaskCategories/{{" + id + "}");
                actTaskCategory = ret;
                StateHasChanged();
            }
            else
            {
                actTaskCategory = new ActTaskCategory();
            }
        }
        protected async Task deleteActTaskCategory()
        {
            if (ActTaskCategoryId != "")
            {
                // The message is the localized question with the category name, then a semicolon,
                // then the localized confirm label. Any result other than "ok" cancels the delete.
                var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + actTaskCategory.Name + "'?;" + Loc["Confirm"]);
                if (result != "ok")
                {
                    return;
                }
                await Http.DeleteAsync("/api/ActTaskCategories/" + ActTaskCategoryId);
                ActTaskCategoryBrowseParent.CloseEditDialog();
            }
        }
        protected async Task ValidSubmit()
        {
            if (ActTaskCategoryId != "")
            {

                // Edit mode sends the record to its own ID. If the status is not a success, the
                // method returns early and the dialog stays open with the user's changes.
                if (!(await Http.PutAsJsonAsync($"/api/ActTaskCategories/{actTaskCategory.ID}", actTaskCategory)).IsSuccessStatusCode) return;
                ActTaskCategoryBrowseParent.CloseEditDialog();
            }
            else
            {
                
                // This relative path is resolved against the HttpClient's base address.
                string endpoint = "api/ActTaskCategories";
                if (!(await Http.PostAsJsonAsync(endpoint, actTaskCategory)).IsSuccessStatusCode) return;
                ActTaskCategoryBrowseParent.CloseEditDialog();
            }
        }
        /// <summary>
        /// Closes the dialog without sending anything, so unsaved changes are dropped.
        /// </summary>
        private void cancel()
        {
            ActTaskCategoryBrowseParent.CloseEditDialog();
        }
    }
}
