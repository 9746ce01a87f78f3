/*
 * A Blazor component, with a hand-built render tree, that edits one InfoPickCompany through a text
 * field and an active checkbox. The parent passes the company, a new-record flag and the Text key
 * under which an existing record is addressed. Save posts a new record, or for an existing one
 * puts the company and then the edited text to the tags endpoint under the old key. Delete asks
 * for confirmation, then deletes the company and its tags by that key. A completed save, a
 * confirmed delete and a cancel each call the parent's CloseCompanyEditDialog, so
 * InfoPickBrowseParent must be set.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.InfoPickSetup
{
    public class InfoPickCompanyEditForm: ComponentBase
    {
        [Parameter]
        public InfoPickBrowse InfoPickBrowseParent { get; set; }

        [Parameter]
        public InfoPickCompany InfoPickCompany { get; set; }

        [Parameter]
        public Boolean IsNewInfoPick { get; set; }

        /// <summary>
        /// Key used in every URL, kept apart from InfoPickCompany.Text, which the input edits; an
        /// update can therefore still address the record under its previous key.
        /// </summary>
        [Parameter]
        public String Text { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private SfDialogService dialogService { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        protected async Task deleteInfoPick()
        {
            // Nothing is sent unless the user confirms; the requests below address the record by
            // Text, not by the possibly edited InfoPickCompany.Text.
            if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + InfoPickCompany.Text + "'?"))
            {
                //obs må her tilsvarende Tags slettes
                await Http.DeleteAsync("/api/InfoPickCompanies/" + Uri.EscapeDataString(Text));
                // Tags are deleted under the same key after the company. Neither response is
                // checked, and the dialog closes once both requests return.
                await Http.DeleteAsync("/api/InfoTags/" + Uri.EscapeDataString(Text));

                InfoPickBrowseParent.CloseCompanyEditDialog();
            }
        }

        protected async Task ValidSubmit()
        {
            if (IsNewInfoPick)
            {
                // A new record needs no key in the URL; the relative path resolves against the
                // HttpClient's base address.
                await Http.PostAsJsonAsync("api/InfoPickCompanies", InfoPickCompany);
                InfoPickBrowseParent.CloseCompanyEditDialog();
            }
            else
            {
                await Http.PutAsJsonAsync("/api/InfoPickCompanies/" + Uri.EscapeDataString(Text), InfoPickCompany);
                // Sends the new text as the JSON body to the old key's tags endpoint. Example:
                // Text "Alpha" edited to "Beta" gives PUT /api/InfoPickCompanies/Alpha with the
                // company, then PUT /api/InfoTags/PutInfoTags/Alpha with body "Beta".
                // EscapeDataString turns "A B" into "A%20B".
                await Http.PutAsJsonAsync("/api/InfoTags/PutInfoTags/" + Uri.EscapeDataString(Text), InfoPickCompany.Text);

                InfoPickBrowseParent.CloseCompanyEditDialog();
            }
        }

        private void cancel()
        {
            InfoPickBrowseParent.CloseCompanyEditDialog();
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames between renders.
        /// The form's content uses 8 to 60, so the markup after the form starts at 61.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8");
            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", InfoPickCompany);
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored; the fragment hands its own builder to
            // BuildFormContent.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(61, "\n\n\n");
            builder.AddMarkupContent(62, "<style>\n  \nlabel\n{\nwidth:120px;\nfloat:left;\ntext-align:left\n}\n</style>");
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // DataAnnotationsValidator applies the model's validation attributes, so
            // OnValidSubmit, and with it ValidSubmit, runs only when they pass. ValidationSummary
            // lists the failures.
            builder.OpenComponent<DataAnnotationsValidator>(8);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(10);
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "form-group");
            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "for", "name");
            builder.AddAttribute(16, "class", "control-label");
            builder.AddContent(17, (string)Loc["Infotag"]);
            builder.CloseElement();
            builder.OpenComponent<InputText>(19);
            builder.AddAttribute(20, "id", "name");
            builder.AddAttribute(21, "class", "form-control");
            builder.AddAttribute(22, "Value", InfoPickCompany.Text);
            // ValueChanged writes the input back into the model, and ValueExpression names the
            // field so validation messages attach to it.
            builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { InfoPickCompany.Text = value; }));
            builder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => InfoPickCompany.Text));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(26);
            builder.AddAttribute(27, "For", (Expression<Func<string>>)(() => InfoPickCompany.Text));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "form-inline");
            builder.OpenElement(31, "label");
            builder.AddAttribute(32, "for", "isactive");
            builder.AddAttribute(33, "class", "control-label");
            builder.AddContent(34, (string)Loc["Active"]);
            builder.CloseElement();
            builder.OpenComponent<InputCheckbox>(36);
            builder.AddAttribute(37, "id", "isactive");
            builder.AddAttribute(38, "Value", InfoPickCompany.IsActive);
            builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { InfoPickCompany.IsActive = value; }));
            builder.AddAttribute(40, "ValueExpression", (Expression<Func<bool>>)(() => InfoPickCompany.IsActive));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<bool>>(42);
            builder.AddAttribute(43, "For", (Expression<Func<bool>>)(() => InfoPickCompany.IsActive));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "form-inline");
            builder.OpenElement(47, "input");
            // Being a submit input inside the EditForm, this button triggers validation and then
            // ValidSubmit.
            builder.AddAttribute(48, "type", "submit");
            builder.AddAttribute(49, "value", (string)Loc["Save"]);
            builder.AddAttribute(50, "class", "btn btn-success");
            builder.CloseElement();
            // Delete is offered only for existing records, since only they have a stored key.
            if (!IsNewInfoPick)
            {
                builder.OpenElement(51, "input");
                builder.AddAttribute(52, "type", "button");
                builder.AddAttribute(53, "value", (string)Loc["Delete"]);
                // The callback awaits deleteInfoPick, including its confirmation dialog.
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteInfoPick));
                builder.AddAttribute(55, "class", "btn btn-warning");
                builder.CloseElement();
            }
            builder.OpenElement(56, "input");
            builder.AddAttribute(57, "type", "button");
            builder.AddAttribute(58, "value", (string)Loc["Cancel"]);
            // Cancel closes the dialog without sending anything; edits already remain in the
            // InfoPickCompany object passed in.
            builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(60, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
