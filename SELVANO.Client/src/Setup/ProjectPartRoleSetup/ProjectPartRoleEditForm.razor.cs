/*
 * Edit form for one ProjectPartRole record. SetProjectPartRole picks the mode: a non-empty id
 * loads the record over HTTP, and an empty id starts a blank one. That same id later decides
 * whether a valid submit updates with PUT or creates with POST, and whether delete does anything.
 * Each completed save, delete or cancel hands control back through the parent browse component's
 * CloseEditDialog.
 */
using BlazorDialog;
using SELVANO.Shared.Models;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Popups;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components.Web;

namespace SELVANO.Client.Pages.Setup.ProjectPartRoleSetup
{
    public partial class ProjectPartRoleEditForm : ComponentBase
    {
        [Parameter]
        public string ProjectPartRoleId { get; set; }
        [Parameter]
        public SfDialog parentDialog { get; set; }

        [Parameter]
        public ProjectPartRoleBrowse ProjectPartRoleBrowseParent { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
    
        private ProjectPartRole ProjectPartRole = new ProjectPartRole();

        /// <summary>
        /// Must run before submit or delete, because the id it stores is what those methods check.
        /// </summary>
        public async Task SetProjectPartRole(string id)
        {
            ProjectPartRoleId = id;

            if (ProjectPartRoleId != "")
            {
                var response = await Http.GetFromJsonAsync<ProjectPartRole>($"/api/ProjectPartRole/{id}");
                ProjectPartRole = response;
                // Re-renders so the form fields show the values just fetched.
                StateHasChanged();
            }
            else
            {
                ProjectPartRole = new ProjectPartRole();
            }
        }
        protected async Task deleteProjectPartRole()
        {
            if (ProjectPartRoleId != "")
            {
                // The dialog text is the prompt and the button label joined by a semicolon; any
                // result other than "ok" leaves the record untouched.
                if (await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + ProjectPartRole.RoleName + "'?;" + Loc["Confirm"]) != "ok")
                    return;
                await Http.DeleteAsync($"/api/ProjectPartRole/{ProjectPartRole.ID}");
                ProjectPartRoleBrowseParent.CloseEditDialog();

            }

        }
     
        protected async Task ValidSubmit()
        {
            if (ProjectPartRoleId != "")
            {
                var putResponse = await Http.PutAsJsonAsync($"/api/ProjectPartRole/{ProjectPartRole.ID}", ProjectPartRole);
                // On a failed status the form stays open with the user's edits, so they can retry.
                if (!putResponse.IsSuccessStatusCode)
                    return;
                ProjectPartRoleBrowseParent.CloseEditDialog();

            }
            else
            {
                var postResponse = await Http.PostAsJsonAsync("/api/ProjectPartRole", ProjectPartRole);
                if (!postResponse.IsSuccessStatusCode)
                    return;
                ProjectPartRoleBrowseParent.CloseEditDialog();
            }

        }

        /// <summary>
        /// Closes without saving; the unsaved edits stay in ProjectPartRole until the next
        /// SetProjectPartRole call replaces it.
        /// </summary>
        private void cancel()
        {
            ProjectPartRoleBrowseParent.CloseEditDialog();
        }

    }
}
