/*
 * Shows the ProjectPartRole records fetched from api/ProjectPartRole in a grid and opens an edit
 * dialog for a new record or a clicked row. Both edit paths set ShowEditDialog, wait for the edit
 * form reference to appear, then pass it an id string, with an empty string for a new record.
 * RefreshGrid reloads the whole array and redraws the grid. Back returns to the setup page.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.ProjectPartRoleSetup
{

    [Route("/projectpartrole/browse")]
    [Authorize(Roles = "Admin,Config")]
    public partial class ProjectPartRoleBrowse
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private Services.AppData AppData { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        private SfGrid<ProjectPartRole> Grid;

        private ProjectPartRole[]? ProjectPartRoles;
        private string ApiAddress { get; set; }
        SfDialog ProjectPartRoleEditDlg;
        ProjectPartRoleEditForm projectPartRoleEditForm;
        /// <summary>
        /// Drives the dialog's visibility, and projectPartRoleEditForm is only assigned once the
        /// dialog content has rendered.
        /// </summary>
        public bool ShowEditDialog { get; set; } = false;

        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();
        }
        
        protected async Task RefreshGrid()
        {
            ProjectPartRoles = await Http.GetFromJsonAsync<ProjectPartRole[]>("api/ProjectPartRole");
            // Re-renders so the grid binds the new array before Grid.Refresh redraws it.
            StateHasChanged();
            await Grid.Refresh();
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }
         
        public async Task addProjectRole()
        {
            ShowEditDialog = true;
            // Each 200 ms delay yields so the page can render the dialog and set the form
            // reference.
            do
            {
                await Task.Delay(200);
            } while (projectPartRoleEditForm == null);
            await projectPartRoleEditForm.SetProjectPartRole("");
        }

        public async Task RecordClickHandler(RecordClickEventArgs<ProjectPartRole> args)
        {
            // The clicked row's ID is passed on as text, so ID 7 becomes "7".
            int Id = args.RowData.ID;

            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (projectPartRoleEditForm == null);
            await projectPartRoleEditForm.SetProjectPartRole(Id.ToString());
        }

        protected override async Task OnInitializedAsync()
        {
          // ProjectPartRoles stays null until this first response arrives.
          ProjectPartRoles = await Http.GetFromJsonAsync<ProjectPartRole[]>("api/ProjectPartRole");            
        }
    }
}
