/*
 * Renders and runs a Blazor edit dialog for one exclusion entry that holds an e-mail address and a
 * comment, with the render tree built by hand instead of from Razor markup. The owning browse
 * component calls SetExchangeExclude with an id, which either loads the entry over HTTP or starts
 * a blank one in the syncKillList field. That same field is the EditForm model, so the inputs
 * write straight into it. Save sends a PUT or POST, Delete asks for confirmation and sends a
 * DELETE, and each path that finishes hands control back through
 * ExchangeExcludeParent.CloseEditDialog.
 */
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Setup.ExchangeExcludeSetup
{
    public class ExchangeExcludeEditForm : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private SfDialogService dialogService { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Starts as an empty entry so the form has a model to render before SetExchangeExclude
        /// runs; loading or resetting swaps in a new instance rather than changing this one.
        /// </summary>
        private SyncKillList syncKillList = new SyncKillList();

        #region Web.Parameters

        [Parameter]
        public string ExchangeExcludeId { get; set; }
        [Parameter]
        public SfDialog parentDialog { get; set; }
        /// <summary>
        /// Every action that finishes calls CloseEditDialog on this, so it must be set before Save,
        /// Delete or Cancel is clicked.
        /// </summary>
        [Parameter]
        public ExchangeExcludeBrowse ExchangeExcludeParent { get; set; }

        #endregion

        #region Component Overrides

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", syncKillList);
            // EditForm raises OnValidSubmit only after the DataAnnotationsValidator below finds no
            // errors, so an invalid model never reaches ValidSubmit.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(ValidSubmit)));
            // The EditContext argument is not used; the fields bind to syncKillList directly.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(4);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(5, "\n    ");
                formBuilder.OpenComponent<ValidationSummary>(6);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(7, "\n    ");

                formBuilder.OpenElement(8, "div");
                formBuilder.AddAttribute(9, "class", "form-group");
                // Each AddTextField call uses 14 sequence numbers starting at the one passed: 10
                // to 23 here and 25 to 38 for the comment. The literal sequence numbers after each
                // call resume just past those ranges, so they stay the same on every render.
                AddTextField(formBuilder, 10, "email", "E-mail", syncKillList.Mail, value => syncKillList.Mail = value, () => syncKillList.Mail);
                formBuilder.AddMarkupContent(24, "\n        ");
                AddTextField(formBuilder, 25, "comment", "Comment", syncKillList.Comment, value => syncKillList.Comment = value, () => syncKillList.Comment);
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(39, "\n    ");

                formBuilder.OpenElement(40, "div");
                formBuilder.AddAttribute(41, "style", "margin-top:20px");
                formBuilder.AddAttribute(42, "class", "form-inline");

                formBuilder.OpenElement(43, "input");
                formBuilder.AddAttribute(44, "type", "submit");
                formBuilder.AddAttribute(45, "value", Loc["Save"].Value);
                formBuilder.AddAttribute(46, "class", "btn btn-success");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(47, "\n        ");

                formBuilder.OpenElement(48, "input");
                formBuilder.AddAttribute(49, "type", "button");
                formBuilder.AddAttribute(50, "value", Loc["Delete"].Value);
                formBuilder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(deleteExchangeExclude)));
                formBuilder.AddAttribute(52, "class", "btn btn-warning");
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(53, "\n        ");

                formBuilder.OpenElement(54, "input");
                formBuilder.AddAttribute(55, "type", "button");
                formBuilder.AddAttribute(56, "value", Loc["Cancel"].Value);
                formBuilder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(cancel)));
                formBuilder.AddAttribute(58, "class", "btn btn-secondary");
                formBuilder.CloseElement();

                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(59, "\n    <br>");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(60, "\n\n");
            // Gives each label a fixed 120px width and floats it left so the inputs line up beside
            // their labels.
            builder.AddMarkupContent(61, "<style>\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }

        // Label, text input and validation message for one field
        private void AddTextField(RenderTreeBuilder builder, int sequence, string id, string labelKey, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "for", id);
            builder.AddAttribute(sequence + 2, "class", "control-label");
            builder.AddContent(sequence + 3, Loc[labelKey].Value);
            builder.CloseElement();
            builder.AddMarkupContent(sequence + 4, "\n        ");

            builder.OpenComponent<InputText>(sequence + 5);
            builder.AddAttribute(sequence + 6, "id", (object)id);
            builder.AddAttribute(sequence + 7, "class", (object)"form-control");
            builder.AddAttribute(sequence + 8, "Value", value);
            // The setter writes into the model, and because the callback is created with this
            // component as receiver, the component re-renders after each change.
            builder.AddAttribute(sequence + 9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // ValueExpression identifies the model property for the EditContext, which is what
            // lets the ValidationMessage below find that field's errors.
            builder.AddAttribute(sequence + 10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.AddMarkupContent(sequence + 11, "\n        ");

            builder.OpenComponent<ValidationMessage<string>>(sequence + 12);
            builder.AddAttribute(sequence + 13, "For", valueExpression);
            builder.CloseComponent();
        }

        #endregion

        #region Actions
        public async Task SetExchangeExclude(string id)
        {
            ExchangeExcludeId = id;

            // A null id is not equal to "" and so takes the load branch like a real id.
            if (ExchangeExcludeId != "")
            {
                // GetFromJsonAsync throws on a non-success status, so a failed load leaves the
                // previous model in place.
                SyncKillList response = await Http.GetFromJsonAsync<SyncKillList>("/api/exchangeexclude/" + id);

                // Giving EditForm a new Model instance makes it create a fresh EditContext, which
                // clears validation state left from the previous entry.
                syncKillList = response;
                // SetExchangeExclude is called from the parent, outside this component's own event
                // handlers, so the re-render has to be requested explicitly.
                this.StateHasChanged();
            }
            else
            {
                syncKillList = new SyncKillList();
            }
        }

        protected async Task deleteExchangeExclude()
        {
            // A new, unsaved entry has an empty id, so Delete does nothing for it.
            if (ExchangeExcludeId != "")
            {
                // The prompt is the localized question followed by the entry's e-mail in quotes;
                // declining returns with the dialog still open.
                var confirmDelete = await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + syncKillList.Mail + "'?");
                if (!confirmDelete)
                {
                    return;
                }

                // The DELETE uses the loaded entry's ID, and the parent is asked to close the
                // dialog whatever status the response has.
                await Http.DeleteAsync($"/api/exchangeexclude/{syncKillList.ID}");

                ExchangeExcludeParent.CloseEditDialog();
            }
        }

        protected async Task ValidSubmit()
        {
            //Update existing entry
            if (ExchangeExcludeId != "")
            {
                // PUT when an id was given, POST for a new entry. Both paths close the dialog
                // after a successful request.
                var putResponse = await Http.PutAsJsonAsync("/api/exchangeexclude/" + syncKillList.ID, syncKillList);
                // On failure the server's response body is shown and the method returns without
                // closing, so the user's edits remain in the form and can be saved again.
                if (!putResponse.IsSuccessStatusCode)
                {
                    await dialogService.AlertAsync("Error on Save ! " + await putResponse.Content.ReadAsStringAsync());
                    return;
                }

                ExchangeExcludeParent.CloseEditDialog();
            }

            //Add new entry
            else
            {
                // The new entry is sent with the ID it has after construction, so the server
                // decides the stored key.
                var postResponse = await Http.PostAsJsonAsync("/api/exchangeexclude", syncKillList);
                if (!postResponse.IsSuccessStatusCode)
                {
                    await dialogService.AlertAsync("Error on Save ! " + await postResponse.Content.ReadAsStringAsync());
                    return;
                }

                ExchangeExcludeParent.CloseEditDialog();
            }
        }

        // Close Dialog when cancel is clicked
        void cancel()
        {
            // Edits are not reverted here; the next SetExchangeExclude call replaces the model
            // anyway.
            ExchangeExcludeParent.CloseEditDialog();
        }

        #endregion
    }
}
