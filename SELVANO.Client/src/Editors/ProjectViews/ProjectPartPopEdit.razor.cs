/*
 * Popup editor for a single project part. ShowEditor fetches the part or creates a blank one, then
 * shows the popup; it must run first, because saving and deleting use the part it sets. Saving and
 * deleting both raise DataChanged before hiding the popup.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using SELVANO.Shared.Models;
using SELVANO.Client.Pages.Selectors;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    public partial class ProjectPartPopEdit
    {
        /// <summary>
        /// Raised after a save or delete so the parent can reload its data.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }

        private bool IsVisible;
        /// <summary>
        /// Holds the edited part's id, set only when an existing part is loaded; delete builds its
        /// URL from it.
        /// </summary>
        public string? ProjectId { get; set; }

        private CompanyPick? companyPick;
        private ContactPick? contactPick;


        public async Task ShowEditor(string projectid, string id)
        {
            // The id "new" builds a blank part for the given project instead of fetching one.
            if (id == "new")
            {
                ppart = new ProjectPart();
                // An empty Guid marks the part as not yet stored.
                ppart.ID = default(Guid);
                ppart.Project = Guid.Parse(projectid);
                IsVisible = true;
                StateHasChanged();
            }
            else
            {
                ProjectId = id;
                ppart = await Http.GetFromJsonAsync<ProjectPart>("/api/projectpart/{" + ProjectId.ToString() + "}");
                IsVisible = true;
                StateHasChanged();
            }
        }
        protected async Task ValidSubmit()
        {
            await Http.PutAsJsonAsync<ProjectPart>($"/api/projectpart/{ppart.ID}", ppart);
            await DataChanged.InvokeAsync();
            IsVisible = false;
            StateHasChanged();
        }

        protected async Task delete()
        {
            var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + ppart.Comments + "'?" + ";" + Loc["Confirm"]);
            // Only an "ok" answer deletes; any other answer leaves the popup open.
            if (result == "ok")
            {
                await Http.DeleteAsync("/api/projectpart/" + ProjectId.ToString());
                await DataChanged.InvokeAsync();
                IsVisible = false;
                StateHasChanged();

            }
        }

        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
