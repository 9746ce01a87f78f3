/*
 * Renders an edit form for one capture command: a text box for its command string, a dropdown
 * choosing which lead field the capture fills, and Save, Delete and Cancel buttons. The markup is
 * built by hand with RenderTreeBuilder rather than from Razor markup. Each input binds through the
 * Value, ValueChanged and ValueExpression triple, so the EditForm's validation and edit tracking
 * follow the same captures object. GrapCaptureCommand swaps in the object being edited. Save goes
 * through data-annotation validation before ValidSubmit runs, while Delete and Cancel call their
 * handlers directly.
 */
using BlazorDialog;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.LeadIncomingSetup
{
    public class CaptureCommandEdit : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }

        [Inject]
        private IBlazorDialogService dialogService { get; set; }

        [Inject]
        private AppData AppData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Parameter]
        public string LeadSourceId { get; set; }

        [Parameter]
        public SfDialog parentDialog { get; set; }

        [Parameter]
        public LeadIncomingEdit LeadIncomingEditParent { get; set; }

        /// <summary>
        /// The form's model; it starts as an empty command so EditForm has a non-null Model on the
        /// first render.
        /// </summary>
        private SELVANO.Shared.Models.CaptureCommand captures = new SELVANO.Shared.Models.CaptureCommand();

        /// <summary>
        /// Keeps the caller's own instance rather than a copy, so typing in the form writes
        /// straight into curcap; null is replaced by a fresh command so the form never binds to
        /// null.
        /// </summary>
        public void GrapCaptureCommand(SELVANO.Shared.Models.CaptureCommand curcap)
        {
            if (curcap != null)
            {
                captures = curcap;
            }
            else
            {
                captures = new SELVANO.Shared.Models.CaptureCommand();
            }
        }

        /// <summary>
        /// Field keys offered in the dropdown; their order matters because the preselect in
        /// BuildRenderTree is a position in this list, for example "companyzip" is index 6.
        /// </summary>
        private List<string> capturefields = new List<string>()

                           {
                            "contactname",
                            "contactmail",
                            "contactphone",
                            "contacttitle",
                            "companyname",
                            "companystreet",
                            "companyzip",
                            "companycity",
                            "companystate",
                            "companycountry",
                            "companyvat",
                            "companyean",
                            "leadsource",
                            "owner",
                            "notes",
                            "infotags",

                           };

        protected void delete()
        {
            if (LeadSourceId != "")
            {
            }
        }

        protected void ValidSubmit()
        {
            if (LeadSourceId != "")
            {
            }

        }

        void cancel()
        {
        }

        /// <summary>
        /// The sequence numbers are fixed constants per call site, which lets the renderer's
        /// diffing match the same frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8");

            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", captures);
            // OnValidSubmit fires only when the DataAnnotationsValidator below finds no errors on
            // captures.
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // ValidationSummary lists every message for the model, while the ValidationMessage
                // under the text box shows only those for command.
                form.OpenComponent<DataAnnotationsValidator>(8);
                form.CloseComponent();
                form.AddMarkupContent(9, "\n            ");
                form.OpenComponent<ValidationSummary>(10);
                form.CloseComponent();
                form.AddMarkupContent(11, "\n            ");

                form.OpenElement(12, "div");
                form.AddAttribute(13, "class", "form-group");
                form.OpenElement(14, "label");
                form.AddAttribute(15, "for", "name");
                form.AddAttribute(16, "class", "control-label");
                form.AddContent(17, Loc["Capture"].Value);
                form.CloseElement();
                form.AddMarkupContent(18, "\n                ");
                form.OpenComponent<InputText>(19);
                form.AddAttribute(20, "id", "name");
                form.AddAttribute(21, "class", "form-control");
                form.AddAttribute(22, "Value", captures.command);
                // ValueChanged writes each edit back to captures.command, and ValueExpression
                // tells the form which field to mark as modified and validate.
                form.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { captures.command = value; }));
                form.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => captures.command));
                form.CloseComponent();
                form.AddMarkupContent(25, "\n                ");
                form.OpenComponent<ValidationMessage<string>>(26);
                form.AddAttribute(27, "For", (Expression<Func<string>>)(() => captures.command));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(28, "\n            ");

                form.OpenComponent<SfDropDownList<string, string>>(29);
                form.AddAttribute(30, "PopupHeight", "230px");
                // Preselects the rule's own field; position 2 ("contactphone") when it has none yet.
                int keyIndex = capturefields.IndexOf(captures.capturekey);
                // Trace: capturekey "companyzip" gives IndexOf 6, so Index is 6; a null key or one
                // not in the list gives -1, so Index falls back to 2.
                form.AddAttribute(31, "Index", (int?)(keyIndex >= 0 ? keyIndex : 2));
                form.AddAttribute(58, "Value", captures.capturekey);
                // Choosing an item stores the selected string in capturekey, which the next render
                // uses to compute the index again.
                form.AddAttribute(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { captures.capturekey = value; }));
                form.AddAttribute(60, "ValueExpression", (Expression<Func<string>>)(() => captures.capturekey));
                // The source is a plain string list, so each item's shown text and its value are
                // the same key.
                form.AddAttribute(32, "DataSource", (IEnumerable<string>)capturefields);
                form.AddAttribute(33, "ChildContent", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<DropDownListFieldSettings>(34);
                    settings.AddAttribute(35, "Value", "captures.capturekey");
                    settings.CloseComponent();
                }));
                form.CloseComponent();
                form.AddMarkupContent(36, "\n\n\n            ");

                // Only the Save input is of type submit, so it alone triggers validation; Delete
                // and Cancel are plain buttons wired straight to their handlers.
                form.OpenElement(37, "div");
                form.AddAttribute(38, "style", "margin-top:20px");
                form.AddAttribute(39, "class", "form-inline");
                form.OpenElement(40, "input");
                form.AddAttribute(41, "type", "submit");
                form.AddAttribute(42, "value", Loc["Save"].Value);
                form.AddAttribute(43, "class", "btn btn-success");
                form.CloseElement();
                form.AddMarkupContent(44, "\n                ");
                form.OpenElement(45, "input");
                form.AddAttribute(46, "type", "button");
                form.AddAttribute(47, "value", Loc["Delete"].Value);
                form.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, delete));
                form.AddAttribute(49, "class", "btn btn-warning");
                form.CloseElement();
                form.AddMarkupContent(50, "\n                ");
                form.OpenElement(51, "input");
                form.AddAttribute(52, "type", "button");
                form.AddAttribute(53, "value", Loc["Cancel"].Value);
                form.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                form.AddAttribute(55, "class", "btn btn-secondary");
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n\n");
            // Floats every label left at a fixed 120px width so each label sits beside its input.
            builder.AddMarkupContent(57, "<style>\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>\n\n;\n");
        }
    }
}
