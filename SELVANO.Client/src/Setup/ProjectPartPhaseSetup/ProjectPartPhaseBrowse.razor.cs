/*
 * Shows project part phases in a grid, loaded from api/ProjectPartPhase at startup and reloaded by
 * RefreshGrid. Adding a phase or clicking a row sets ShowEditDialog, waits for the edit form
 * reference to exist, then hands the form an ID string. CloseEditDialog hides the dialog again.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;

namespace SELVANO.Client.Pages.Setup.ProjectPartPhaseSetup {
    [Authorize(Roles = "Admin,Config")]

    public partial class ProjectPartPhaseBrowse : ComponentBase {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] AppData AppData { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }

        SfGrid<ProjectPartPhase> Grid;

        ProjectPartPhase[] ProjectPartPhases { get; set; }
        string ApiAddress { get; set; }
        SfDialog ProjectPartPhaseEditDlg { get; set; }
        ProjectPartPhaseEditForm projectPartPhaseEditForm;
        public bool ShowEditDialog { get; set; } = false;
        public void CloseEditDialog() {
            ShowEditDialog = false;
            StateHasChanged();
        }
        /// <summary>
        /// StateHasChanged binds the new array before Grid.Refresh redraws the grid.
        /// </summary>
        protected async Task RefreshGrid() {
            ProjectPartPhases = await Http.GetFromJsonAsync<ProjectPartPhase[]>("api/ProjectPartPhase");
            StateHasChanged();
            await Grid.Refresh();
        }
        public async Task addProjectPartPhase() {
            ShowEditDialog = true;
            // The form reference is only assigned once the dialog has rendered, so this checks
            // every 200 ms rather than calling a null form. It loops forever if the form never
            // appears.
            do
            {
                await Task.Delay(200);
            } while (projectPartPhaseEditForm == null);
            // Passes an empty ID, where RecordClickHandler passes the clicked row's ID.
            await projectPartPhaseEditForm.SetProjectPartPhase("");
        }
        public void Back() {
            NavigationManager.NavigateTo("setup", false);
        }
        public async Task RecordClickHandler(RecordClickEventArgs<ProjectPartPhase> args) {
            int Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (projectPartPhaseEditForm == null);
            // The row's integer ID is sent as its decimal text, for example 7 becomes "7".
            await projectPartPhaseEditForm.SetProjectPartPhase(Id.ToString());
        }

        protected override async Task OnInitializedAsync() {
            ProjectPartPhases = await Http.GetFromJsonAsync<ProjectPartPhase[]>("api/ProjectPartPhase");
        }
    }
}
