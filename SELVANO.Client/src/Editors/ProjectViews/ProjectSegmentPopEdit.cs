/*
 * Shows a Bootstrap-style modal for editing a project's type and key account manager. A parent
 * calls ShowEditor, which loads the project, fills a shared project-type cache if it is empty, and
 * then fades the modal in. The render tree is built by hand: an EditForm wraps the combo box, the
 * employee picker and the footer buttons. On a valid submit, the project is sent back with a PUT,
 * the parent is notified through DataChanged, and the modal fades out. The modal's visibility
 * comes from two strings, ModalDisplay and ModalClass, which the open and close methods change in
 * a timed order.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Shared;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using SELVANO.Client.Services;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ProjectViews
{
    public class ProjectSegmentPopEdit : ComponentBase
    {    
        [Inject]
         private IStringLocalizer<GlobalRes> Loc { get; set; }

         [Inject]
         NavigationManager navigationManager { get; set; }
         [Inject] private AppData appData { get; set; }
         [Inject]
         private HttpClient Http { get; set; }

         [Parameter]
         public EventCallback DataChanged { get; set; }

         /// <summary>
         /// Starts as an empty Project so the EditForm has a non-null Model on the first render,
         /// before any project is loaded.
         /// </summary>
         private Project project = new Project();
         private bool IsVisible = false;
         /// <summary>
         /// While true, the submit button shows a spinner instead of the Save label.
         /// </summary>
         private bool IsLoadingBasicSave = false;
         public string ProjectId { get; set; }
         /// <summary>
         /// This is put straight into the inline style's display value, so the modal stays hidden
         /// until OpenModal sets it.
         /// </summary>
         private string ModalDisplay { get; set; } = "none";
         /// <summary>
         /// This becomes "show" only after the element is displayed, so the CSS fade transition has
         /// a visible element to animate.
         /// </summary>
         private string ModalClass { get; set; } = "";

        /// <summary>
        /// Show the modal.
        /// </summary>
        public async Task ShowEditor(string id)
         {
             // With an empty id, no project is fetched, and the form keeps whatever project object
             // it already holds.
             if (id != "")
             {
                 ProjectId = id;
                project = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ProjectId + "}");
             }
        // Project types are fetched only while the shared cache is null, so later opens reuse the
        // array already stored on AppData.
        if (appData.ProjectTypeCache == null)
            {
                 appData.ProjectTypeCache = await Http.GetFromJsonAsync<ProjectType[]>("api/ProjectTypes");
             }

             // The modal opens only after both awaits finish, so the form first renders with the
             // loaded project and type list.
             await OpenModal();
             StateHasChanged();
         }

        /// <summary>
        /// Hide the modal.
        /// </summary>
        public async Task CloseModal()
         {
             // Removes the "show" class first and waits 250 ms so the fade-out can play, then sets
             // display to none to hide the element.
             ModalClass = "";
             await Task.Delay(250);
             ModalDisplay = "none;";
             StateHasChanged();
         }

        public async Task OpenModal()
         {
             // The element is displayed first and rendered, and the 100 ms delay lets the browser
             // apply that before "show" is added to start the fade-in.
             ModalDisplay = "block;";
             StateHasChanged();
             await Task.Delay(100);
             ModalClass = "show";
             StateHasChanged();
         }



         /// <summary>
         /// EditForm calls this only after the DataAnnotationsValidator passes.
         /// </summary>
         protected async Task ValidSubmit()
         {
             IsLoadingBasicSave = true;
            // The PUT is sent only when ProjectId is not an empty string, using the ID from the
            // project object itself.
            if (ProjectId != "") {
                var response = await Http.PutAsJsonAsync<Project>($"/api/projects/{project.ID}", project);
                // On a failed response, the spinner is cleared and the method returns with the
                // modal still open, so the edits are kept and DataChanged is not raised.
                if (!response.IsSuccessStatusCode) {
                    IsLoadingBasicSave = false;
                    return;
                }
                // The parent is told about the change only after a successful save, so it can
                // reload its own data.
                await DataChanged.InvokeAsync();
            }
            IsLoadingBasicSave = false;
            await this.CloseModal();
            StateHasChanged();
         }

         /// <summary>
         /// Closes without saving. The edited project object stays in memory until the next
         /// ShowEditor call with a non-empty id replaces it.
         /// </summary>
         private async Task cancel()
         {
             await this.CloseModal();
             StateHasChanged();
         }

        /// <summary>
        /// Sequence numbers are fixed literals that rise within each fragment, and Blazor's diffing
        /// relies on them. Keep them stable and unique when adding elements. Numbers 32–90 belong
        /// to BuildFormContent, which is why the outer tree jumps to 91.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        top: 1rem;\n        right: 1rem;\n    }\n</style>\n\n");
            builder.OpenComponent<JsInitializer>(1);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\n");

            builder.OpenElement(3, "div");
            // The "fade" class with an optional "show" between them drives the animated open and
            // close.
            builder.AddAttribute(4, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(5, "id", "addNewCCModal");
            builder.AddAttribute(6, "tabindex", "-1");
            builder.AddAttribute(7, "aria-hidden", "true");
            // Visibility is set by ModalDisplay through this inline display value, not by a modal
            // script.
            builder.AddAttribute(8, "style", "--bs-modal-width:600px;display:" + ModalDisplay);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "modal-content p-3 p-md-2");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "modal-header");
            builder.OpenElement(15, "h4");
            builder.AddAttribute(16, "class", "modal-title");
            builder.AddAttribute(17, "id", "backDropModalTitle");
            builder.AddContent(18, Loc["Segment Information"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                ");
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn-close");
            // The close button goes through CloseModal, so it gets the same fade-out as Cancel.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(24, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n            ");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(28);
            builder.AddAttribute(29, "Model", project);
            builder.AddAttribute(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext parameter is ignored, and the form's child content is just the
            // BuildFormContent method used as a RenderFragment.
            RenderFragment<EditContext> formContent = context => BuildFormContent;
            builder.AddAttribute(31, "ChildContent", formContent);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(91, "\n\n");
            builder.AddMarkupContent(92, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n    .top {\n        margin-top: 15px\n    }\n</style>");
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(32);
            builder.CloseComponent();
            builder.AddMarkupContent(33, "\n                    ");
            builder.OpenComponent<ValidationSummary>(34);
            builder.CloseComponent();
            builder.AddMarkupContent(35, "\n\n                    ");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "row mt-0");

            // Project type
            Expression<Func<Guid?>> typeExpression = () => project.Type;
            // The same typeExpression is given to the combo box's ValueExpression and to the
            // ValidationMessage's For, so validation errors for project.Type appear under this
            // field.
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-md-12 pb-3");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-floating form-floating-outline");
            builder.OpenComponent<SfComboBox<Guid?, ProjectType>>(42);
            builder.AddAttribute(43, "CssClass", "select2 form-select");
            builder.AddAttribute(44, "PopupWidth", "100%");
            builder.AddAttribute(45, "PopupHeight", "230px");
            builder.AddAttribute(46, "Autofill", true);
            builder.AddAttribute(47, "Placeholder", "Select Project Type");
            // The data source is the shared cache, which can still be null if ShowEditor has not
            // run yet.
            builder.AddAttribute(48, "DataSource", appData.ProjectTypeCache);
            builder.AddAttribute(49, "Value", project.Type);
            // Value, ValueChanged and ValueExpression together form a manual two-way binding that
            // writes the selected Guid straight onto project.Type.
            builder.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => project.Type = value));
            builder.AddAttribute(51, "ValueExpression", typeExpression);
            // Field settings are supplied as child content so the combo box shows each type's Name
            // and stores its ID.
            builder.AddAttribute(52, "ChildContent", (RenderFragment)BuildTypeFieldSettings);
            builder.CloseComponent();
            builder.AddMarkupContent(56, "\n                                ");
            builder.OpenElement(57, "label");
            builder.AddAttribute(58, "class", "control-label control-label-narrow");
            builder.AddContent(59, Loc["ProjectType"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n                                ");
            builder.OpenComponent<ValidationMessage<Guid?>>(61);
            builder.AddAttribute(62, "For", typeExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(63, "\n\n                     \n                        ");

            // Key account manager
            Expression<Func<Guid?>> kamExpression = () => project.KAM;
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "col-md-12 pb-3");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "form-floating form-floating-outline");
            builder.OpenComponent<EmployeePick>(68);
            // The name comes from the loaded navigation property, and is null when no KAM is
            // loaded.
            builder.AddAttribute(69, "EmployeeFullName", project.KAMNavigation?.FullName);
            builder.AddAttribute(70, "LabelName", Loc["KAM"].Value);
            builder.AddAttribute(71, "EmployeeId", project.KAM);
            // The picker reports the chosen employee's id, which is written straight to
            // project.KAM. The display name is not updated here.
            builder.AddAttribute(72, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => project.KAM = value));
            builder.CloseComponent();
            builder.AddMarkupContent(73, "\n                                ");
            builder.OpenComponent<ValidationMessage<Guid?>>(74);
            builder.AddAttribute(75, "For", kamExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(76, "\n\n                        ");

            // Footer buttons
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "modal-footer px-2 mt-2");
            builder.OpenElement(79, "button");
            builder.AddAttribute(80, "type", "submit");
            builder.AddAttribute(81, "class", "btn btn-primary");
            // The spinner replaces the label while a save is in progress, which shows that a
            // submit is already running.
            if (IsLoadingBasicSave)
            {
                builder.AddMarkupContent(82, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(83, "div");
                builder.AddContent(84, Loc["Save"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(85, "\n                            ");
            builder.OpenElement(86, "button");
            builder.AddAttribute(87, "type", "button");
            builder.AddAttribute(88, "class", "btn btn-outline-secondary");
            // Cancel is a plain button, not a submit, so it closes the modal without running
            // validation or ValidSubmit.
            builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddContent(90, Loc["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void BuildTypeFieldSettings(RenderTreeBuilder builder)
        {
            // Tells the combo box to read each ProjectType's Name for display and its ID for the
            // bound value.
            builder.OpenComponent<ComboBoxFieldSettings>(53);
            builder.AddAttribute(54, "Text", "Name");
            builder.AddAttribute(55, "Value", "ID");
            builder.CloseComponent();
        }
    }
}
