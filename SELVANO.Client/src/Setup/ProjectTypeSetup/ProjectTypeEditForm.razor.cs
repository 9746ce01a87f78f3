/*
 * Edits the name of a single project type inside the browse page's dialog. The parent calls
 * SetProjectType with an id, which is loaded with a GET, or with an empty string, which starts a
 * blank record. ProjectTypeId then decides whether a valid submit sends a PUT or a POST, and
 * whether Delete does anything. Delete sends a DELETE after the user confirms. Each completed save
 * or delete, and Cancel, calls back into the parent's CloseEditDialog.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.Extensions.Localization;
using SELVANO.Shared.Models;
using BlazorDialog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.RichTextEditor;




namespace SELVANO.Client.Pages.Setup.ProjectTypeSetup
{
    public class ProjectTypeEditForm : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        /// <summary>
        /// Set by SetProjectType rather than by the parent's markup; an empty string marks a new
        /// record. Before the first call it is null, which the != "" checks treat like an existing
        /// id.
        /// </summary>
        [Parameter] public string ProjectTypeId { get; set; }
        [Parameter] public SfDialog parentDialog { get; set; }
        /// <summary>
        /// Held only so that save, delete and cancel can close the dialog that hosts this form.
        /// </summary>
        [Parameter] public ProjectTypeBrowse ProjectTypeBrowseParent { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Starts as an empty instance so EditForm has a model on the first render, before
        /// SetProjectType runs.
        /// </summary>
        private ProjectType projectType = new ProjectType();
        /// <summary>
        /// Called by the parent outside this component's own events, so the load branch calls
        /// StateHasChanged to show the fetched record.
        /// </summary>
        public async Task SetProjectType(string id)
        {
            ProjectTypeId = id;
            if (ProjectTypeId != "")
            {
                // For id "7" this requests /api/ProjectTypes/7 and replaces the whole model
                // object.
                projectType = await Http.GetFromJsonAsync<ProjectType>("/api/ProjectTypes/" + id);
                this.StateHasChanged();
            }
            else
            {
                projectType = new ProjectType();
            }
        }

        /// <summary>
        /// Does nothing for a new record. The confirm text is the localized question with the
        /// quoted name, then a semicolon and the localized confirm label. The delete goes ahead
        /// only when the dialog returns "ok".
        /// </summary>
        protected async Task deleteProjectType()
        {

            if (ProjectTypeId != "")
            {
                var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + projectType.Name + "'?;" + Loc["Confirm"]);
                if (result != "ok")
                {
                    return;
                }
                // The dialog is closed after the request whatever status it returns.
                await Http.DeleteAsync("/api/ProjectTypes/" + ProjectTypeId);
                ProjectTypeBrowseParent.CloseEditDialog();
            }

        }

        /// <summary>
        /// EditForm calls this only after the data-annotation validation passes. A non-success
        /// status returns early, leaving the dialog open with the user's edits.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (ProjectTypeId != "")
            {
                // Uses the loaded model's own ID in the URL, not ProjectTypeId.
                if (!(await Http.PutAsJsonAsync($"/api/ProjectTypes/{projectType.ID}", projectType)).IsSuccessStatusCode) return;
                ProjectTypeBrowseParent.CloseEditDialog();
            }
            else
            {
                string url = "api/ProjectTypes";
                if (!(await Http.PostAsJsonAsync(url, projectType)).IsSuccessStatusCode) return;
                ProjectTypeBrowseParent.CloseEditDialog();
            }
        }

        /// <summary>
        /// Leaves any unsaved edits in projectType; the next SetProjectType call replaces them.
        /// </summary>
        private void cancel()
        {
                ProjectTypeBrowseParent.CloseEditDialog();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", projectType);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(4);
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<ValidationSummary>(5);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(6, "div");
                formBuilder.AddAttribute(7, "class", "form-group");

                formBuilder.OpenElement(8, "label");
                formBuilder.AddAttribute(9, "for", "name");
                formBuilder.AddAttribute(10, "class", "control-label");
                formBuilder.AddContent(11, Loc["ProjectType"].Value);
                formBuilder.CloseElement();

                formBuilder.OpenComponent<InputText>(12);
                formBuilder.AddAttribute(13, "id", "name");
                formBuilder.AddAttribute(14, "class", "form-control");
                // Value, ValueChanged and ValueExpression together make a two-way binding to
                // projectType.Name. The expression lets EditContext identify the field for
                // validation.
                formBuilder.AddAttribute(15, "Value", projectType.Name);
                formBuilder.AddAttribute(16, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => projectType.Name = value));
                formBuilder.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => projectType.Name));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<ValidationMessage<string>>(18);
                // Must point to the same field as the input's ValueExpression, or its messages
                // will not appear under this input.
                formBuilder.AddAttribute(19, "For", (Expression<Func<string>>)(() => projectType.Name));
                formBuilder.CloseComponent();

                formBuilder.CloseElement();

                formBuilder.OpenElement(20, "div");
                formBuilder.AddAttribute(21, "style", "margin-top:20px");
                formBuilder.AddAttribute(22, "class", "form-inline");

                // The only submit button, so it alone triggers validation and then ValidSubmit.
                formBuilder.OpenElement(23, "input");
                formBuilder.AddAttribute(24, "type", "submit");
                formBuilder.AddAttribute(25, "value", Loc["Save"].Value);
                formBuilder.AddAttribute(26, "class", "btn btn-success");
                formBuilder.CloseElement();

                // Type "button", so it runs deleteProjectType without submitting or validating the
                // form.
                formBuilder.OpenElement(27, "input");
                formBuilder.AddAttribute(28, "type", "button");
                formBuilder.AddAttribute(29, "value", Loc["Delete"].Value);
                formBuilder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteProjectType));
                formBuilder.AddAttribute(31, "class", "btn btn-warning");
                formBuilder.CloseElement();

                formBuilder.OpenElement(32, "input");
                formBuilder.AddAttribute(33, "type", "button");
                formBuilder.AddAttribute(34, "value", Loc["Cancel"].Value);
                formBuilder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                formBuilder.AddAttribute(36, "class", "btn btn-secondary");
                formBuilder.CloseElement();

                formBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Gives labels a fixed 120px width and floats them left, so each label sits beside its
            // input.
            builder.AddMarkupContent(37, "<style>\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }
    }
}
