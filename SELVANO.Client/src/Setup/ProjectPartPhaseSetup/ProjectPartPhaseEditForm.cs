/*
 * A hand-built Blazor component edits one ProjectPartPhase record. It loads the record from
 * /api/ProjectPartPhase/{id}, lets the user change its Phase text, and then saves, deletes or
 * cancels. The parent browse component calls SetProjectPartPhase to choose the record, and an
 * empty id means a new record, which makes submit POST instead of PUT. A successful save, a
 * confirmed delete or a cancel asks ProjectPartPhaseBrowseParent to close the edit dialog, while a
 * failed save shows its status and leaves the form open. Every handler reads the shared
 * ProjectPhaseId and projectPartPhase state.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Shared.Models;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Grids;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components.Forms;
using Blazored.LocalStorage;
using System.Text.Json;
using Flurl;
using Syncfusion.Blazor.Popups;
using BlazorDialog;

namespace SELVANO.Client.Pages.Setup.ProjectPartPhaseSetup
{
    public class ProjectPartPhaseEditForm : ComponentBase
    {
        [Parameter] public string ProjectPhaseId { get; set; }

        [Parameter] public SfDialog parentDialog { get; set; }

        [Parameter] public ProjectPartPhaseBrowse ProjectPartPhaseBrowseParent { get; set; }

        /// <summary>
        /// Starts as an empty record so the EditForm has a model to bind before any record is
        /// loaded.
        /// </summary>
        ProjectPartPhase projectPartPhase = new ProjectPartPhase();

        // Declare Inject
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] IBlazorDialogService dialogService { get; set; }
        [Inject] AppData AppData { get; set; }
        [Inject] HttpClient Http { get; set; }

        // Set ProjectPartPhase
        public async Task SetProjectPartPhase(string id)
        {

            // The stored id is what ValidSubmit and deleteProjectPartPhase later test, so it
            // decides between PUT and POST and whether delete does anything.
            ProjectPhaseId = id;
            if (ProjectPhaseId != "")
            {
                projectPartPhase = await Http.GetFromJsonAsync<ProjectPartPhase>("/api/ProjectPartPhase/" + id);
                // The method is called from outside the component's own event handling, so it asks
                // for a render to show the loaded values.
                this.StateHasChanged();
            }
            else
            {
                projectPartPhase = new ProjectPartPhase();
            }
        }

        

        // Delete button
        protected async Task deleteProjectPartPhase()
        {
            // For a new record (empty id) the Delete button does nothing.
            if (ProjectPhaseId != "")
            {
                // Ask yes / No
                var confirm =  await dialogService.ShowDialog<string>(
                "confirm-dialog",
                $"{Loc["Areyousureyouwanttodelete"]} '{projectPartPhase.Phase}'?;{Loc["Confirm"]}");
                // Any dialog result other than "ok" stops the delete.
                if (confirm != "ok") return;

                await Http.DeleteAsync("/api/ProjectPartPhase/" + ProjectPhaseId);

                ProjectPartPhaseBrowseParent.CloseEditDialog();
                
            }
        }

        // On Submit
        protected async Task ValidSubmit()
        {
            // PUT
            if (ProjectPhaseId != "")
            {
                // The URL takes the ID from the loaded record, not ProjectPhaseId.
                var putResponse = await Http.PutAsJsonAsync($"/api/ProjectPartPhase/{projectPartPhase.ID}", projectPartPhase);
                // The dialog is closed only when ShowSaveError reports success.
                if (!await ShowSaveError(putResponse)) ProjectPartPhaseBrowseParent.CloseEditDialog();
            }
            // POST
            else
            {
                var url = "api/ProjectPartPhase";
                var postResponse = await Http.PostAsJsonAsync(url, projectPartPhase);
                if (!await ShowSaveError(postResponse)) ProjectPartPhaseBrowseParent.CloseEditDialog();
            }
        }

        // Shows the status of a failed save; returns true if the save failed
        private async Task<bool> ShowSaveError(HttpResponseMessage response)
        {
            // On failure the message is the numeric status and reason, then the localized title
            // after a semicolon, e.g. a 404 gives "404 Not Found;" followed by the Error text.
            if (response.IsSuccessStatusCode) return false;
            await dialogService.ShowDialog<string>(
                "message-dialog",
                $"{(int)response.StatusCode} {response.ReasonPhrase};{Loc["Error"]}");
            return true;
        }

        // Cancel
        private void cancel()
        {
            ProjectPartPhaseBrowseParent.CloseEditDialog();
        }

        // Layout
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed constants so Blazor's diffing can match the same
            // frames on every render.
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", (object)projectPartPhase);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is not used; the fields bind straight to projectPartPhase.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // DataAnnotationsValidator checks the model's attributes, and OnValidSubmit only
                // fires when that check passes; ValidationSummary lists any failures.
                form.OpenComponent<DataAnnotationsValidator>(4);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(5);
                form.CloseComponent();

                // Phase field
                form.OpenElement(6, "div");
                form.AddAttribute(7, "class", "form-group");
                form.OpenElement(8, "label");
                form.AddAttribute(9, "for", "name");
                form.AddAttribute(10, "class", "control-label");
                form.AddContent(11, Loc["ProjectPart Phase"].Value);
                form.CloseElement();
                form.OpenComponent<InputText>(12);
                form.AddAttribute(13, "id", "name");
                form.AddAttribute(14, "class", "form-control");
                // Value, ValueChanged and ValueExpression together make the two-way binding
                // InputText needs; the expression tells validation which field this is.
                form.AddAttribute(15, "Value", projectPartPhase.Phase);
                form.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { projectPartPhase.Phase = value; }));
                form.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => projectPartPhase.Phase));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(18);
                // Pointing at the same property makes this show only the Phase field's messages.
                form.AddAttribute(19, "For", (Expression<Func<string>>)(() => projectPartPhase.Phase));
                form.CloseComponent();
                form.CloseElement();

                // Buttons
                form.OpenElement(20, "div");
                form.AddAttribute(21, "style", "margin-top:20px");
                form.AddAttribute(22, "class", "form-inline");
                form.OpenElement(23, "input");
                // Being the only submit input, this is what runs validation and then ValidSubmit.
                form.AddAttribute(24, "type", "submit");
                form.AddAttribute(25, "value", Loc["Save"].Value);
                form.AddAttribute(26, "class", "btn btn-success");
                form.CloseElement();
                form.OpenElement(27, "input");
                form.AddAttribute(28, "type", "button");
                form.AddAttribute(29, "value", Loc["Delete"].Value);
                // Delete and Cancel are plain buttons, so clicking them skips form validation.
                form.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteProjectPartPhase));
                form.AddAttribute(31, "class", "btn btn-warning");
                form.CloseElement();
                form.OpenElement(32, "input");
                form.AddAttribute(33, "type", "button");
                form.AddAttribute(34, "value", Loc["Cancel"].Value);
                form.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                form.AddAttribute(36, "class", "btn btn-secondary");
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(37, "\n    <br>");
            }));
            builder.CloseComponent();
            // The style block is rendered after the form and gives every label a fixed 120px width
            // floated left, lining labels up beside their inputs.
            builder.AddMarkupContent(38, "<style>\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }
    }
}
