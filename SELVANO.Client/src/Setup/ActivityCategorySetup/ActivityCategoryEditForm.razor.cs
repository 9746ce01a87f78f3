using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using System.Net.Http.Json;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.ActivityCategorySetup
{
    public partial class ActivityCategoryEditForm
    {
        // Injections
        [Inject]
        private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        /// <summary>
        /// Shows the delete confirmation pop-up.
        /// </summary>
        [Inject]
        private SfDialogService dialogService { get; set; }

        /// <summary>
        /// To access app's static values
        /// </summary>
        [Inject]
        private AppData AppData { get; set; }

        /// <summary>
        /// To be able to get entries from api server
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }

        // Parameters
        [Parameter]
        public string ActivityCategoryId { get; set; }
        [Parameter]
        public SfDialog parentDialog { get; set; }
        [Parameter]
        public ActivityCategoryBrowse ActivityCategoryBrowseParent { get; set; }


        // Variables
        ActivityCategory activityCategory = new ActivityCategory();

        /// <summary>
        /// Get ActivityCategory object from API according the Id
        /// </summary>
        /// <returns></returns>
        public async Task SetActivityCategory(string id)
        {
            ActivityCategoryId = id;

            // An empty id means a new category. The browse page passes "" for add and the row id
            // for edit.
            if (ActivityCategoryId != "")
            {
                activityCategory = await Http.GetFromJsonAsync<ActivityCategory>("/api/ActivityCategories/{" + id + "}");
                StateHasChanged();
            }
            else
            {
                activityCategory = new ActivityCategory();
                // A new category starts with a preset colour so the palette picker has a value to
                // show.
                activityCategory.Color = "#007bffff";
            }
        }


        protected async Task deleteActivityCategory()
        {
            // A category not yet saved has nothing to delete, so the button does nothing then.
            // Declining the confirmation leaves the dialog open.
            if (ActivityCategoryId != "")
            {
                // Ask for confirmation with a popup dialog
                if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + activityCategory.Name + "'?") == false )
                    return;

                // API Delete by id
                var response = await Http.DeleteAsync("/api/ActivityCategories/" + ActivityCategoryId);

                // Dialog close
                ActivityCategoryBrowseParent.CloseEditDialog();
            }
        }

        /// <summary>
        /// Button Save, do an API post or put request depending of Id value
        /// </summary>
        /// <returns></returns>
        protected async Task ValidSubmit()
        {
            // This runs only after the data-annotation checks pass. An existing category is
            // replaced with PUT on its own id, and a new one is created with POST.
            if (ActivityCategoryId != "")
            {
                if (!(await Http.PutAsJsonAsync($"/api/ActivityCategories/{activityCategory.Id}", activityCategory)).IsSuccessStatusCode) return;
                ActivityCategoryBrowseParent.CloseEditDialog();
            }
            else
            {
                var url = "api/ActivityCategories";
                if (!(await Http.PostAsJsonAsync(url, activityCategory)).IsSuccessStatusCode) return;
                ActivityCategoryBrowseParent.CloseEditDialog();
            }
        }

        /// <summary>
        /// Close function
        /// </summary>
        private void cancel()
        {
            ActivityCategoryBrowseParent.CloseEditDialog();
        }
    }
}
