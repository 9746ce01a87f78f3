/*
 * A Blazor component, built by hand with RenderTreeBuilder, that edits one Relation record: a name
 * and four flags. SetRelation fills the shared relation model from the server, or starts a blank
 * one, and the EditForm binds its inputs to that model. An empty RelationId marks a new record, so
 * it decides between GET, POST or PUT, and whether Delete calls the server at all. Save, Delete
 * and Cancel all end by calling CloseEditDialog on the parent browse component, so that parent
 * must be supplied.
 */
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Pages;
using SELVANO.Client;
using SELVANO.Client.Resources;
namespace SELVANO.Client.Pages.Setup.RelationSetup
{
    public class RelationEditForm : ComponentBase
    {
        [Parameter]
        public string RelationId { get; set; }

        [Parameter]
        public SfDialog parentDialog { get; set; }

        [Parameter]
        public RelationBrowse relationBrowseParent { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private SfDialogService dialogService { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// The one model the form binds to. SetRelation replaces the whole instance, so the next
        /// render passes a new Model to EditForm.
        /// </summary>
        Relation relation { get; set; } = new();
        string returnUrl { get; set; } = "";


        public async Task SetRelation(string id)
        {
            RelationId = id;
            // Only the empty string selects the new-record path; there a blank Relation is created
            // instead of fetching one.
            if (RelationId != "")
            {
                // The id is upper-cased only for this lookup; the check and delete calls below
                // send RelationId unchanged.
                Relation temp = await Http.GetFromJsonAsync<Relation>("/api/Relations/" + id.ToUpper());
                relation = (Relation)temp;
                // SetRelation is a public method, not a Blazor event handler, so no render follows
                // it on its own and one is requested here.
                StateHasChanged();
            }
            else
            {
                relation = new();
            }

        }

        protected async Task deleteRelation()
        {
            // The checkdata endpoint returns a list of strings; any entry at all blocks the
            // deletion.
            var invalidContacts = new List<string>();

            
            if (RelationId != "")
            {
                //Check if relation is assigned to companies

                invalidContacts = await Http.GetFromJsonAsync<List<string>>("/api/Relations/checkdata/" + RelationId);
                if (invalidContacts.Count > 0)
                {
                    await dialogService.AlertAsync("'" + relation.Name + "' is assigned to companies and cannot be deleted.", null, null);
                    return;
                }

                
                // If the user declines, the method returns before the delete request and the
                // dialog stays open.
                if (! await dialogService.ConfirmAsync($"{Loc["Areyousureyouwanttodelete"]} '{relation.Name}'?",null, null) )
                    return;
                
                await Http.DeleteAsync("/api/Relations/" + RelationId);
            }
            // With an empty RelationId nothing was ever saved, so Delete just closes the dialog
            // without a server call.
            await relationBrowseParent.CloseEditDialog();

        }
        /// <summary>
        /// EditForm calls this only after DataAnnotationsValidator passes. If the status is not
        /// successful it returns early, so the dialog stays open with the user's edits.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (RelationId != "")
            {
                if (!(await Http.PutAsJsonAsync($"/api/Relations/{relation.Id}", relation)).IsSuccessStatusCode) return;
            }
            else
            {
                string url = "api/relations";
                if (!(await Http.PostAsJsonAsync(url, relation)).IsSuccessStatusCode) return;
            }
            await relationBrowseParent.CloseEditDialog();
        }
        private async Task cancel()
        {
            await relationBrowseParent.CloseEditDialog();
        }

        /// <summary>
        /// Sequence numbers are fixed literals so the diff algorithm can match frames across
        /// renders; they must stay constant per position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8");
            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", relation);
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored; the inputs bind straight to the relation field
            // instead.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildFormContent(formBuilder)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "<style>\n  \nlabel\n{\nwidth:120px;\nfloat:left;\ntext-align:left\n}\n</style>");
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            // One expression object is shared by InputText and ValidationMessage so both resolve
            // to the same field identifier and errors show beside the input.
            Expression<Func<string>> nameExpression = () => relation.Name;
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group");
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "for", "name");
            builder.AddAttribute(6, "class", "control-label");
            builder.AddContent(7, Loc["Relation"].Value);
            builder.CloseElement();
            builder.OpenComponent<InputText>(8);
            builder.AddAttribute(9, "id", "name");
            builder.AddAttribute(10, "class", "form-control");
            builder.AddAttribute(11, "Value", relation.Name);
            // Writes each edit back into the model, which is what ValidSubmit later sends.
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => relation.Name = value));
            builder.AddAttribute(13, "ValueExpression", nameExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(14);
            builder.AddAttribute(15, "For", nameExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(16, "<br>");

            // Each call takes one outer sequence number (17 to 20); the region inside restarts
            // numbering, so these calls need distinct values but no spacing.
            BuildCheckboxGroup(builder, 17, "iscustomer", "Customer", relation.IsCustomer, value => relation.IsCustomer = value, () => relation.IsCustomer);
            BuildCheckboxGroup(builder, 18, "ischannel", "Channel", relation.IsChannel, value => relation.IsChannel = value, () => relation.IsChannel);
            BuildCheckboxGroup(builder, 19, "iscompetitor", "Competitor", relation.IsCompetitor, value => relation.IsCompetitor = value, () => relation.IsCompetitor);
            BuildCheckboxGroup(builder, 20, "isvendor", "Vendor", relation.IsVendor, value => relation.IsVendor = value, () => relation.IsVendor);

            // Only the submit input triggers validation and ValidSubmit; Delete and Cancel are
            // plain buttons and act even when the form is invalid.
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "form-inline");
            builder.OpenElement(23, "input");
            builder.AddAttribute(24, "type", "submit");
            builder.AddAttribute(25, "value", Loc["Save"].Value);
            builder.AddAttribute(26, "class", "btn btn-success");
            builder.CloseElement();
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "button");
            builder.AddAttribute(29, "value", Loc["Delete"].Value);
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteRelation));
            builder.AddAttribute(31, "class", "btn btn-warning");
            builder.CloseElement();
            builder.OpenElement(32, "input");
            builder.AddAttribute(33, "type", "button");
            builder.AddAttribute(34, "value", Loc["Cancel"].Value);
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(36, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The region gives the inner frames their own numbering from 0, so calls at 17 and 18 both
        /// use 0 to 13 without colliding. labelKey is a localization key, for example "Customer"
        /// looked up in GlobalRes.
        /// </summary>
        private void BuildCheckboxGroup(RenderTreeBuilder builder, int sequence, string id, string labelKey, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-inline");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", id);
            builder.AddAttribute(4, "class", "control-label");
            builder.AddContent(5, Loc[labelKey].Value);
            builder.CloseElement();
            builder.OpenComponent<InputCheckbox>(6);
            builder.AddAttribute(7, "id", id);
            builder.AddAttribute(8, "Value", (object)value);
            // setValue is the caller's lambda, such as value => relation.IsCustomer = value, so
            // the ticked state lands on the matching flag.
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<bool>>(11);
            builder.AddAttribute(12, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(13, "<br>");
            builder.CloseRegion();
        }
    }
}
