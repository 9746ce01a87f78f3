/*
 * Drives a modal popup that loads a project over HTTP, lets a form edit it, and saves it back with
 * a PUT. ShowEditor fetches the project, unless the id is empty, and then opens the modal.
 * ValidSubmit sends the edited project, notifies the parent through DataChanged and closes the
 * modal; cancel only closes it. Opening and closing change two display strings in timed steps.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Security.Claims;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    public partial class ProjectBasicPopEdit
    {
        [Parameter] public EventCallback DataChanged { get; set; }
        [Inject] private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }

        private Project project = new Project();
        public String ProjectId { get; set; }

        /// <summary>
        /// Changed together with ModalClass, and only by OpenModal and CloseModal.
        /// </summary>
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";

        private bool IsVisible;

        CompanyPick companyPick;
        ContactPick contactPick;

        /// <summary>
        /// An empty id skips the fetch, so the form keeps whatever project the component already
        /// holds.
        /// </summary>
        public async Task ShowEditor(String id)
        {
            if (id != "")
            {
                ProjectId = id;
                project = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ProjectId + "}");

            }
            await OpenModal();
            StateHasChanged();
        }

        private bool IsLoadingBasicSave;
        protected async Task ValidSubmit()
        {
            IsLoadingBasicSave = true;
            if (ProjectId != "")
            {
                await Http.PutAsJsonAsync($"/api/projects/{project.ID}", project);
                // The parent is told only after the PUT has been awaited.
                await DataChanged.InvokeAsync();
            }
            IsLoadingBasicSave = false;
            await CloseModal();
            StateHasChanged();
        }

        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        public async Task CloseModal()
        {
            ModalClass = "";
            // "show" is dropped first, and display becomes none only 250 ms later.
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            // Display is set to block and rendered, then after 100 ms the "show" class is added in
            // a second render.
            StateHasChanged();
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }
    }
}
