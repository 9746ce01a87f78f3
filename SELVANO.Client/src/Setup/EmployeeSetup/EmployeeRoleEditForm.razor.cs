/*
 * Edits a single employee role inside the dialog hosted by EmployeeRoleBrowse. The parent calls
 * SetEmployeeRole first: an empty id resets the model to a new EmployeeRole, and any other id
 * loads the record from api/employeesroles/{id}. After data-annotation validation, the save button
 * PUTs an existing role or POSTs a new one. The delete button asks for confirmation through the
 * dialog service before it sends a DELETE. Each successful outcome, and cancel, calls the parent's
 * CloseEditDialog, and a failed request shows an alert instead.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using BlazorDialog;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.EmployeeSetup 
{ 
    /// <summary>
    /// Called by EmployeeRoleBrowse, displays fields for editing employee role data
    /// </summary>
    public class EmployeeRoleEditForm : ComponentBase
    {

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; } // localization dependency injection
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }        // HTTP Service for api calls

        /// <summary>
        /// An empty string selects the new-record paths in ValidSubmit and deleteEmployeeRole. Any
        /// other value selects the existing-record paths, and that includes the null it holds
        /// before SetEmployeeRole runs.
        /// </summary>
        [Parameter]
        public string EmployeeRoleId { get; set; }

        [Parameter]
        public SfDialog parentDialog { get; set; }          // the Edit Dialog, opened from EmployeeRoleBrowse

        /// <summary>
        /// Must be set, because every successful path dereferences it to close the dialog.
        /// </summary>
        [Parameter]
        public EmployeeRoleBrowse EmployeeRoleBrowseParent { get; set; } // used to close dialog

        // this data object is meant to be updated in the Edit Dialog form, then written to the Db
        private EmployeeRole EmployeeRole = new EmployeeRole();

        // populates form with existing record data, or default data for new record
        public async Task SetEmployeeRole(string id)
        {
            EmployeeRoleId = id;
            if (EmployeeRoleId != "")
            {
                // The id is appended to the URL as is, e.g. "7" becomes api/employeesroles/7, and
                // the returned object becomes the model.
                var rlCover = await Http.GetFromJsonAsync<EmployeeRole>("api/employeesroles/" + id);
                EmployeeRole = rlCover;
                // Re-renders so the EditForm shows the loaded values, since this call comes from
                // the parent and not from a UI event.
                StateHasChanged();
            }
            else
            {
                EmployeeRole = new EmployeeRole();
            }
        }

        // confirms then deletes employee role record from db
        protected async Task deleteEmployeeRole()
        {
            // With an empty id the role has never been saved, so the delete button does nothing.
            if (EmployeeRoleId != "")
            {
                // The message is the localized question plus the quoted role name, then a
                // semicolon and the localized Confirm text. For a role named Driver it reads
                // "...'Driver'?;" followed by the Confirm text. Any result other than "ok" leaves
                // the record untouched.
                if ((await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + EmployeeRole.RoleName + "'?;" + Loc["Confirm"])) == "ok")
                {
                    var response = await Http.DeleteAsync("api/employeesroles/" + EmployeeRoleId);
                    // A successful delete closes the dialog, and the parent's close handler then
                    // reloads the grid without the deleted role.
                    if (response.IsSuccessStatusCode)
                        EmployeeRoleBrowseParent.CloseEditDialog();
                    else
                        await dialogService.ShowDialog<string>("alert-dialog", "Unable to delete.;Error on delete");
                }
            }
        }

        // stores employee role on form submission (add or edit), then closes the dialog
        protected async Task ValidSubmit()
        {
            if (EmployeeRoleId != "")
            {
                // The URL takes the ID from the loaded model, not from EmployeeRoleId, so the
                // model's ID must match the record being edited.
                var response = await Http.PutAsJsonAsync($"api/employeesroles/{EmployeeRole.ID}", EmployeeRole);
                if (response.IsSuccessStatusCode)
                    EmployeeRoleBrowseParent.CloseEditDialog();
                else
                    await dialogService.ShowDialog<string>("alert-dialog", "Unable to save changes.;Error on save");
            }
            else
            {
                var url = "api/employeesroles";
                // A new role is POSTed without an ID; the grid shows the stored record once the
                // dialog close reloads it.
                var response = await Http.PostAsJsonAsync(url, EmployeeRole);
                if (response.IsSuccessStatusCode)
                    EmployeeRoleBrowseParent.CloseEditDialog();
                else
                    await dialogService.ShowDialog<string>("alert-dialog", "Unable to save changes.;Error on save");
            }
        }

        // cancels the edit dialog without writing to db
        private void cancel()
        {
            EmployeeRoleBrowseParent.CloseEditDialog();
        }

        // form layout: role name field with validation, save, delete and cancel buttons
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8");

            RenderFragment<EditContext> formContent = context => formBuilder =>
            {
                // Validates the model against its data annotations; ValidSubmit runs only when
                // that validation passes, and failures are listed by the ValidationSummary.
                formBuilder.OpenComponent<DataAnnotationsValidator>(8);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationSummary>(10);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(12, "div");
                formBuilder.AddAttribute(13, "class", "form-group");
                formBuilder.OpenElement(14, "label");
                formBuilder.AddAttribute(15, "for", "name");
                formBuilder.AddAttribute(16, "class", "control-label");
                formBuilder.AddContent(17, Loc["EmployeeRole"].Value);
                formBuilder.CloseElement();

                // One expression is shared by the input and its validation message, so both refer
                // to the same RoleName field in the EditContext.
                Expression<Func<string>> roleNameField = () => EmployeeRole.RoleName;

                formBuilder.OpenComponent<InputText>(19);
                formBuilder.AddAttribute(20, "id", "name");
                formBuilder.AddAttribute(21, "class", "form-control");
                formBuilder.AddAttribute(22, "Value", EmployeeRole.RoleName);
                // Binding is written out by hand: Value shows the current name, and ValueChanged
                // writes edits straight into the model.
                formBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { EmployeeRole.RoleName = value; }));
                formBuilder.AddAttribute(24, "ValueExpression", roleNameField);
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<ValidationMessage<string>>(26);
                formBuilder.AddAttribute(27, "For", roleNameField);
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.OpenElement(29, "div");
                formBuilder.AddAttribute(30, "style", "margin-top:20px");
                formBuilder.AddAttribute(31, "class", "form-inline");

                formBuilder.OpenElement(32, "input");
                // As a submit button inside the EditForm, it triggers validation and then
                // OnValidSubmit, unlike the Delete and Cancel buttons, which are plain buttons.
                formBuilder.AddAttribute(33, "type", "submit");
                formBuilder.AddAttribute(34, "value", Loc["Save"].Value);
                formBuilder.AddAttribute(35, "class", "btn btn-success");
                formBuilder.CloseElement();

                formBuilder.OpenElement(37, "input");
                formBuilder.AddAttribute(38, "type", "button");
                formBuilder.AddAttribute(39, "value", Loc["Delete"].Value);
                formBuilder.AddAttribute(40, "onclick", EventCallback.Factory.Create(this, deleteEmployeeRole));
                formBuilder.AddAttribute(41, "class", "btn btn-warning");
                formBuilder.CloseElement();

                formBuilder.OpenElement(43, "input");
                formBuilder.AddAttribute(44, "type", "button");
                formBuilder.AddAttribute(45, "value", Loc["Cancel"].Value);
                formBuilder.AddAttribute(46, "onclick", EventCallback.Factory.Create(this, cancel));
                formBuilder.AddAttribute(47, "class", "btn btn-secondary");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            };

            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", EmployeeRole);
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            builder.AddAttribute(7, "ChildContent", formContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The fixed-width floating label keeps the caption beside the input inside the narrow
            // dialog.
            builder.AddMarkupContent(49, "<style>\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }
    }
}
