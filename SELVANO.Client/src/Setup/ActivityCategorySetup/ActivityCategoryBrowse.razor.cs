using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.ActivityCategorySetup
{
    /// <summary>
    /// This class manages the list of activity categories
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/activitycategory/browse")]
    public partial class ActivityCategoryBrowse
    {
        // Injects

        /// <summary>
        /// To access app's static values
        /// </summary>
        [Inject]
        private AppData AppData { get; set; }

        /// <summary>
        /// To access matching strings
        /// </summary>
        [Inject]
        private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }

        /// <summary>
        /// To be able to get entries from api server
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }

        // Component Objects
        private SfGrid<ActivityCategory> Grid { get; set; }
        private ActivityCategory[] ActivityCategories { get; set; }
        private string ApiAddress { get; set; }
        private SfDialog ActivityCategoryEditDlg { get; set; }  // dialog with edit form
        private ActivityCategoryEditForm activityCategoryEditForm { get; set; } // edit form (Blazor object)
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        // Public variables
        public bool ShowEditDialog { get; set; }  // true to show edit form
    
        /// <summary>
        /// Reloads the list from the API. It is wired to the dialog's OnClose, so the grid shows
        /// any add, edit or delete made in the form.
        /// </summary>
        protected async Task RefreshGrid()
        {
            ActivityCategories = await Http.GetFromJsonAsync<ActivityCategory[]>("api/ActivityCategories");
            StateHasChanged();
            // StateHasChanged passes the new array to the grid's DataSource before Refresh redraws
            // it.
            await Grid.Refresh();
        }

        /// <summary>
        /// Dialog close
        /// </summary>
        public void CloseEditDialog()
        {
            // This is bound to the dialog's Visible. Save, delete and cancel in the edit form all
            // close the dialog through here.
            ShowEditDialog = false;
            StateHasChanged();
        }


        /// <summary>
        /// CustomizeCell allow blazor to configure the ActivityCategories
        /// </summary>
        /// <param name="args"> Get and set ActivityCategories</param>
        public void CustomizeCell(QueryCellInfoEventArgs<ActivityCategory> args)
        {
            // Only the colour column is styled. Its background is the category's own colour, and
            // its text is white or black, whichever the helper picks for contrast. Any answer
            // other than "white" gives black.
            if (args.Column.Field == "Color")
            {
                // Background cell color
                args.Cell.AddStyle(new string[] { "background-color: " + args.Data.Color });

                // Text cell color
                var color = Helpers.Utils.GetContrastColor(args.Data.Color);
                if (Helpers.Utils.GetContrastColor(args.Data.Color) == "white")
                    args.Cell.AddStyle(new string[] { "color: white" });
                else
                    args.Cell.AddStyle(new string[] { "color: black" });
            }
        }       
    
        /// <summary>
        /// Add a activityCategory.
        /// </summary>
        /// <returns></returns>
        public async Task addActivityCategory()
        {
            ShowEditDialog = true;
            // The form sits inside the dialog content, so this pause lets the dialog render and
            // set the form reference before it is used. An empty id makes the form start a new
            // category.
            do
            {
                await Task.Delay(200);
            } while (activityCategoryEditForm == null);
            await activityCategoryEditForm.SetActivityCategory("");
        }

        // Clicking a record's id (ActivityCategory)
        public async Task RecordClickHandler(RecordClickEventArgs<ActivityCategory> args)
        {
            var Id = args.RowData.Id;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (activityCategoryEditForm == null);
            await activityCategoryEditForm.SetActivityCategory(Id.ToString());
        }

        /// <summary>
        /// Model OnInitializedAsync fill ActivityCategories list
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            ActivityCategories = await Http.GetFromJsonAsync<ActivityCategory[]>("api/ActivityCategories");
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }


    }
}
