/*
 * Runs a modal editor for one project's contact data. ShowEditor loads the project by id, fills
 * the shared country cache if it is empty, then opens the modal. ValidSubmit sends the edited
 * project back with a PUT, tells the parent through DataChanged and closes the modal. Opening and
 * closing each change a display style and a CSS class in two steps, with a short delay between
 * them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Blazored.LocalStorage;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using SELVANO.Client.Resources;
using SELVANO.Client.Shared;
using Syncfusion.Blazor.Popups;


namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    public partial class ProjectContactPopEdit : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private AppData appData{get;set;}
        [Inject]
        private HttpClient Http { get; set; }
        [Parameter]
        public EventCallback DataChanged { get; set; }
        private bool IsVisible;
        /// <summary>
        /// True only while a save request is in progress.
        /// </summary>
        private bool IsLoadingBasicSave;
        private Project project = new Project();
        public string ProjectId { get; set; }

        public async Task ShowEditor(string id)
        {
            if (id != "")
            {
                ProjectId = id;
                Project pr = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ProjectId + "}");
                project = pr;
            }
            // Countries are fetched only while the shared cache is null, so later openings reuse
            // the same array.
            if(appData.CountryCache==null)
               appData.CountryCache =  await Http.GetFromJsonAsync<Country[]>("api/Countries");
            await OpenModal();
            StateHasChanged();
        }
        protected async Task ValidSubmit()
        {
            IsLoadingBasicSave = true;
            if (ProjectId != "")
            {
               var response = await Http.PutAsJsonAsync($"/api/projects/{project.ID}", project);
               // On a failed status the flag is reset, but the modal stays open and the parent is
               // not notified.
               if (!response.IsSuccessStatusCode)
               {
                   IsLoadingBasicSave = false;
                   return;
               }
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
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";

        public async Task CloseModal()
        {
            ModalClass = "";
            // The class is cleared first and the display hidden 250 ms later, giving any
            // transition tied to the class time to run.
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();
            // The element is rendered visible before the class is added 100 ms later, so the class
            // change happens on a shown element.
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }


    }

}
