/*
 * Edits one sales model stage record in a form built in code rather than markup. SetSalesStage
 * either loads the record from the API by id or resets it to a blank one for an empty id. The form
 * fields read and write the fields of salesStage directly. Whether SalesStageId is the empty
 * string decides create versus edit for both saving and deleting. Saving, deleting and cancelling
 * all finish by calling CloseEditDialog on salesStageBrowseParent.
 */
using SELVANO.Shared.Models;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using System.Net.Http;
using System.Net.Http.Json;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;


namespace SELVANO.Client.Pages.Setup.SalesStageSetup
{
    /// <summary>
    /// Produces its whole UI through BuildRenderTree and its helpers, so every element and binding
    /// below is written as explicit render-tree calls.
    /// </summary>
    public class SalesStageEditForm : ComponentBase
    {

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private SfDialogService dialogService { get; set; }

        [Parameter]
        public string SalesStageId { get; set; }

        [Parameter]
        public SfDialog parentDialog { get; set; }

        /// <summary>
        /// Every exit path (successful save, confirmed delete, cancel) calls CloseEditDialog on
        /// this reference without a null check, so it has to be supplied for those actions to work.
        /// </summary>
        [Parameter]
        public SalesStageBrowse salesStageBrowseParent { get; set; }


        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Starts as a blank record so the first render has a non-null model to bind to before
        /// SetSalesStage runs. SetSalesStage replaces the whole object rather than updating it
        /// field by field.
        /// </summary>
        SalesModelStage salesStage = new SalesModelStage();

        /// <summary>
        /// Puts the form into edit mode for any id other than the empty string, and into create
        /// mode otherwise. Only the GET path upper-cases the id, so "ab12" fetches
        /// /api/salesmodelstages/AB12. The DELETE request uses SalesStageId as given, and the PUT
        /// request uses salesStage.ID.
        /// </summary>
        public async Task SetSalesStage(string id)
        {
            SalesStageId = id;

            if (SalesStageId != "")
            {
                var result = await Http.GetFromJsonAsync<SalesModelStage>("/api/salesmodelstages/" + id.ToUpper());
                salesStage = result;
                // Forces a re-render so the form shows the fetched values. The blank-record branch
                // below replaces salesStage without calling this.
                StateHasChanged();
            }
            else
                salesStage = new SalesModelStage();

        }

        /// <summary>
        /// Does nothing in create mode. The confirmation text is the localized prefix, the stage
        /// name in single quotes, a question mark and the localized Confirm text. The DELETE
        /// response status is not inspected, so the dialog closes once the call returns.
        /// </summary>
        protected async Task deleteSalesStage()
        {
            if (SalesStageId != "")
            {
                if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + salesStage.Name + "'?" + Loc["Confirm"]) == true)
                {
                    await Http.DeleteAsync("/api/salesmodelstages/" + SalesStageId);
                    salesStageBrowseParent.CloseEditDialog();
                }
            }
        }

        /// <summary>
        /// Wired to OnValidSubmit, so it runs only after the DataAnnotationsValidator finds the
        /// model valid. Create versus update is chosen by SalesStageId, not by salesStage.ID. On a
        /// non-success status the dialog simply stays open and no message is shown.
        /// </summary>
        protected async Task ValidSubmit()
        {

            if (SalesStageId != "")
            {
                var response = await Http.PutAsJsonAsync<SalesModelStage>($"/api/salesmodelstages/{salesStage.ID}", salesStage);
                if (response.IsSuccessStatusCode)
                    salesStageBrowseParent.CloseEditDialog();
            }
            else
            {
                // This path has no leading slash, unlike the other requests, so HttpClient
                // resolves it relative to BaseAddress including any path segment, rather than from
                // the host root.
                var _RequestURI = $"api/salesmodelstages";
                var response = await Http.PostAsJsonAsync<SalesModelStage>(_RequestURI, salesStage);

                if (response.IsSuccessStatusCode)
                    salesStageBrowseParent.CloseEditDialog();
            }
        }

        private void cancel()
        {
            salesStageBrowseParent.CloseEditDialog();
        }

        /// <summary>
        /// The form content is built with sequence numbers 4 to 135, so the markup after the form
        /// continues at 136 and 137. Sequence numbers must stay fixed per call site for the
        /// renderer's diffing to match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", salesStage);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(ValidSubmit)));
            // The lambda ignores the EditContext argument and returns BuildFormContent as the
            // fragment. Validation still reaches the child components through the cascading
            // context that EditForm supplies.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.AddMarkupContent(136, "\n\n");
            builder.AddMarkupContent(137, "<style>\n    label {\n        width: 300px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }

        /// <summary>
        /// Each helper call reserves a block of sequence numbers. AddLabel uses three,
        /// AddValidationMessage two and AddCheckBox five, which explains gaps such as 27 to 30. A
        /// new field must use numbers that do not overlap these blocks.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n    ");
            builder.OpenComponent<ValidationSummary>(6);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\n    ");

            // Name
            builder.OpenElement(8, "div");
            // The Name label is written inline so it can carry for="name", pointing at the input's
            // id. Labels made by AddLabel have no for attribute.
            builder.AddAttribute(9, "class", "form-group");
            builder.OpenElement(10, "label");
            builder.AddAttribute(11, "for", "name");
            builder.AddAttribute(12, "class", "control-label");
            builder.AddContent(13, Loc["Name"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n        ");
            builder.OpenComponent<InputText>(15);
            builder.AddAttribute(16, "id", "name");
            builder.AddAttribute(17, "class", "form-control");
            builder.AddAttribute(18, "Value", salesStage.Name);
            builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => salesStage.Name = value));
            // Value, ValueChanged and ValueExpression together are the two-way binding.
            // ValueExpression tells the EditContext which model field this input is, so the
            // matching ValidationMessage shows errors for it.
            builder.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => salesStage.Name));
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\n        ");
            AddValidationMessage(builder, 22, () => salesStage.Name);
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n    ");

            // Description
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "form-group");
            AddLabel(builder, 27, Loc["Description"].Value);
            builder.AddMarkupContent(30, "\n        ");
            builder.OpenComponent<SfTextBox>(31);
            builder.AddAttribute(32, "Multiline", true);
            builder.AddAttribute(33, "Value", salesStage.Description);
            builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => salesStage.Description = value));
            builder.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => salesStage.Description));
            builder.CloseComponent();
            builder.AddMarkupContent(36, "\n        ");
            AddValidationMessage(builder, 37, () => salesStage.Description);
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n    ");

            // Weight
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-group");
            AddLabel(builder, 42, Loc["Weight"].Value);
            builder.AddMarkupContent(45, "\n        ");
            // Weight is a nullable decimal limited in the widget to 0 to 1 in steps of 0.1. The P0
            // format shows it as a whole percentage, so a stored 0.3 displays as 30 %. The limits
            // belong to the input, not the model.
            builder.OpenComponent<SfNumericTextBox<decimal?>>(46);
            builder.AddAttribute(47, "Width", "50");
            builder.AddAttribute(48, "Step", (decimal?)0.1m);
            builder.AddAttribute(49, "Max", (decimal?)1.0m);
            builder.AddAttribute(50, "Min", (decimal?)0.0m);
            builder.AddAttribute(51, "Format", "P0");
            builder.AddAttribute(52, "Value", salesStage.Weight);
            builder.AddAttribute(53, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => salesStage.Weight = value));
            builder.AddAttribute(54, "ValueExpression", (Expression<Func<decimal?>>)(() => salesStage.Weight));
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\n        ");
            AddValidationMessage(builder, 56, () => salesStage.Weight);
            builder.CloseElement();
            builder.AddMarkupContent(58, "\n    ");

            // Pipeline chart, won and lost flags
            builder.OpenElement(59, "div");
            // Puts the three yes/no flags on one inline row, each with its own label, checkbox and
            // validation message.
            builder.AddAttribute(60, "class", "form-inline");
            AddLabel(builder, 61, Loc["ShowinPipelineChart"].Value);
            builder.AddMarkupContent(64, "\n        ");
            AddCheckBox(builder, 65, salesStage.InPipelineChart, value => salesStage.InPipelineChart = value, () => salesStage.InPipelineChart);
            builder.AddMarkupContent(70, "\n        ");
            AddValidationMessage(builder, 71, () => salesStage.InPipelineChart);
            builder.AddMarkupContent(73, "\n        ");
            AddLabel(builder, 74, Loc["StageequalsWon"].Value);
            builder.AddMarkupContent(77, "\n        ");
            AddCheckBox(builder, 78, salesStage.EqualsWon, value => salesStage.EqualsWon = value, () => salesStage.EqualsWon);
            builder.AddMarkupContent(83, "\n        ");
            AddValidationMessage(builder, 84, () => salesStage.EqualsWon);
            builder.AddMarkupContent(86, "\n        ");
            AddLabel(builder, 87, Loc["StageequalsLost"].Value);
            builder.AddMarkupContent(90, "\n        ");
            AddCheckBox(builder, 91, salesStage.EqualsLost, value => salesStage.EqualsLost = value, () => salesStage.EqualsLost);
            builder.AddMarkupContent(96, "\n        ");
            AddValidationMessage(builder, 97, () => salesStage.EqualsLost);
            builder.CloseElement();
            builder.AddMarkupContent(99, "\n    ");

            // Index
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "form-group");
            AddLabel(builder, 102, Loc["Index"].Value);
            builder.AddMarkupContent(105, "\n        ");
            // ShowIndex is a non-nullable int, so the box cannot be left empty. It has a lower
            // bound of 0, steps of 1, and no upper bound.
            builder.OpenComponent<SfNumericTextBox<int>>(106);
            builder.AddAttribute(107, "Width", "50");
            builder.AddAttribute(108, "Step", 1);
            builder.AddAttribute(109, "Min", 0);
            builder.AddAttribute(110, "Value", salesStage.ShowIndex);
            builder.AddAttribute(111, "ValueChanged", EventCallback.Factory.Create<int>(this, value => salesStage.ShowIndex = value));
            builder.AddAttribute(112, "ValueExpression", (Expression<Func<int>>)(() => salesStage.ShowIndex));
            builder.CloseComponent();
            builder.AddMarkupContent(113, "\n        ");
            AddValidationMessage(builder, 114, () => salesStage.ShowIndex);
            builder.CloseElement();
            builder.AddMarkupContent(116, "\n    <br>\n    ");

            // Buttons
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "form-inline");
            // Only this submit input triggers EditForm validation and then ValidSubmit. Delete and
            // Cancel are type "button", so they bypass validation and submission entirely.
            builder.OpenElement(119, "input");
            builder.AddAttribute(120, "type", "submit");
            builder.AddAttribute(121, "value", Loc["Save"].Value);
            builder.AddAttribute(122, "class", "btn btn-success");
            builder.CloseElement();
            builder.AddMarkupContent(123, "\n        ");
            builder.OpenElement(124, "input");
            builder.AddAttribute(125, "type", "button");
            builder.AddAttribute(126, "value", Loc["Delete"].Value);
            // Clicking Delete in create mode has no effect because deleteSalesStage checks for an
            // empty SalesStageId.
            builder.AddAttribute(127, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(deleteSalesStage)));
            builder.AddAttribute(128, "class", "btn btn-warning");
            builder.CloseElement();
            builder.AddMarkupContent(129, "\n        ");
            builder.OpenElement(130, "input");
            builder.AddAttribute(131, "type", "button");
            builder.AddAttribute(132, "value", Loc["Cancel"].Value);
            builder.AddAttribute(133, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(cancel)));
            builder.AddAttribute(134, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(135, "\n    <br>");
        }

        /// <summary>
        /// Uses sequence, sequence+1 and sequence+2, so callers leave a gap of three before the
        /// next number.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", "control-label");
            builder.AddContent(sequence + 2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence and sequence+1. TValue is inferred from the field expression, which must
        /// point at the same member the input's ValueExpression names.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "For", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// An instance method rather than static because EventCallback.Factory.Create needs this
        /// component as the receiver, so it re-renders after the setter stores the new value. It
        /// uses sequence through sequence+4.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setter, Expression<Func<bool>> field)
        {
            builder.OpenComponent<SfCheckBox<bool>>(sequence);
            builder.AddAttribute(sequence + 1, "CssClass", "e-caltato-checkbox-customsize");
            builder.AddAttribute(sequence + 2, "Checked", value);
            builder.AddAttribute(sequence + 3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.AddAttribute(sequence + 4, "CheckedExpression", field);
            builder.CloseComponent();
        }
    }
}
