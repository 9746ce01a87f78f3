/*
 * Modal form for one lead source, driven by its browse page. SetLeadSource either loads a record
 * by id or starts a blank one, and LeadSourceId then decides whether Save issues a PUT or a POST
 * and whether Delete does anything. The name field is checked through data annotations before
 * ValidSubmit runs. A successful save, a confirmed delete and Cancel all end by calling the
 * parent's CloseEditDialog, while a failed save returns early and leaves the dialog open.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using System.Net.Http;
using SELVANO.Client.Resources;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Services;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using System.Web;
using BlazorDialog;

namespace SELVANO.Client.Pages.Setup.LeadSourceSetup
{
    public class LeadSourceEditForm : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// The browse page does not pass this as an attribute; SetLeadSource assigns it. "" marks a
        /// new record, and any other value is the id of an existing one.
        /// </summary>
        [Parameter]
        public string LeadSourceId { get; set; }
        [Parameter] public SfDialog parentDialog { get; set; }

        [Parameter]
        public LeadSourceBrowse LeadSourceBrowseParent { get; set; }

        /// <summary>
        /// Model of the EditForm. SetLeadSource replaces the whole object, and the input edits its
        /// name in place.
        /// </summary>
        LeadSource leadsource = new LeadSource();

        /// <summary>
        /// For example, "" resets the model to new LeadSource(), while a Guid string fetches
        /// /api/leadsource/{id}. StateHasChanged is needed because the call comes from the parent,
        /// not from an event of this component.
        /// </summary>
        public async Task SetLeadSource(string id)
        {
            LeadSourceId = id;
            if (LeadSourceId != "")
            {
                leadsource = await Http.GetFromJsonAsync<LeadSource>($"/api/leadsource/{id}");
                StateHasChanged();
            }
            else
            {
                leadsource = new LeadSource();
            }
        }

        /// <summary>
        /// Does nothing for a new record. Otherwise it asks for confirmation, deletes by the loaded
        /// record's id and closes the dialog.
        /// </summary>
        protected async Task deleteLeadSource()
        {
            if (LeadSourceId != "")
            {
                // The dialog text joins the localized question, the name in single quotes, a
                // question mark, a semicolon and the localized Confirm label.
                string dlgResult = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + leadsource.name + "'?;" + Loc["Confirm"]);
                // Any result other than "ok" stops the delete.
                if (dlgResult != "ok") return;
                await Http.DeleteAsync($"/api/leadsource/{leadsource.id}");
                LeadSourceBrowseParent.CloseEditDialog();
            }
        }

        /// <summary>
        /// Runs only after DataAnnotationsValidator accepts the model. An existing record is sent
        /// as a PUT to its id and a new one as a POST to the collection. A non-success status
        /// returns before closing, so the entered data stays in the form.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (LeadSourceId != "")
            {
                //save lead source
                if (!(await Http.PutAsJsonAsync($"/api/leadsource/{leadsource.id}", leadsource)).IsSuccessStatusCode) return;
                LeadSourceBrowseParent.CloseEditDialog();
            }
            else
            {
                //add new lead source
                if (!(await Http.PostAsJsonAsync("/api/leadsource", leadsource)).IsSuccessStatusCode) return;
                LeadSourceBrowseParent.CloseEditDialog();
            }
        }

        /// <summary>
        /// Closes without saving. The next SetLeadSource call reloads or resets the model.
        /// </summary>
        private void cancel()
        {
            LeadSourceBrowseParent.CloseEditDialog();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", leadsource);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // EditForm builds an EditContext over leadsource and hands it to this content. The
            // fragment does not use it and binds to leadsource directly.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                // Checks the data annotation attributes of leadsource on submit and per field, and
                // feeds ValidationSummary and ValidationMessage.
                formBuilder.OpenComponent<DataAnnotationsValidator>(4);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(5, "\n    ");
                formBuilder.OpenComponent<ValidationSummary>(6);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(7, "\n    ");

                formBuilder.OpenElement(8, "div");
                formBuilder.AddAttribute(9, "class", "form-group");
                formBuilder.OpenElement(10, "label");
                formBuilder.AddAttribute(11, "for", "name");
                formBuilder.AddAttribute(12, "class", "control-label");
                formBuilder.AddContent(13, Loc["LeadSource"]);
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(14, "\n        ");
                formBuilder.OpenComponent<InputText>(15);
                formBuilder.AddAttribute(16, "id", "name");
                formBuilder.AddAttribute(17, "class", "form-control");
                // Two-way binding in three parts. Value shows the current name, ValueChanged
                // writes user input back, and ValueExpression names leadsource.name as the field
                // so that validation results attach to it.
                formBuilder.AddAttribute(18, "Value", leadsource.name);
                formBuilder.AddAttribute(19, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => { leadsource.name = value; }));
                formBuilder.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => leadsource.name));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(21, "\n        ");
                // Shows only the messages for the same leadsource.name field.
                formBuilder.OpenComponent<ValidationMessage<string>>(22);
                formBuilder.AddAttribute(23, "For", (Expression<Func<string>>)(() => leadsource.name));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(24, "\n            \n    ");

                formBuilder.OpenElement(25, "div");
                formBuilder.AddAttribute(26, "style", "margin-top:20px");
                formBuilder.AddAttribute(27, "class", "form-inline");
                // A submit input triggers the EditForm submit, so validation runs before
                // ValidSubmit. Delete and Cancel are plain buttons and skip validation.
                formBuilder.OpenElement(28, "input");
                formBuilder.AddAttribute(29, "type", "submit");
                formBuilder.AddAttribute(30, "value", Loc["Save"].Value);
                formBuilder.AddAttribute(31, "class", "btn btn-success");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(32, "\n        ");
                formBuilder.OpenElement(33, "input");
                formBuilder.AddAttribute(34, "type", "button");
                formBuilder.AddAttribute(35, "value", Loc["Delete"].Value);
                formBuilder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteLeadSource));
                formBuilder.AddAttribute(37, "class", "btn btn-warning");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(38, "\n        ");
                formBuilder.OpenElement(39, "input");
                formBuilder.AddAttribute(40, "type", "button");
                formBuilder.AddAttribute(41, "value", Loc["Cancel"].Value);
                formBuilder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                formBuilder.AddAttribute(43, "class", "btn btn-secondary");
                formBuilder.CloseElement();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(44, "\n    <br>");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(45, "\n\n");
            builder.AddMarkupContent(46, "<style>\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }

    }
}
