/*
 * Renders a Bootstrap modal for editing a company's web, phone and mail contact fields, built
 * directly with RenderTreeBuilder. A parent calls ShowEditor, which loads the company by id over
 * HTTP and opens the modal. OpenModal and CloseModal set the display style and the show class a
 * short delay apart so the fade can play. The EditForm binds to the shared company instance. On a
 * valid submit, ValidSubmit PUTs that instance back, raises DataChanged for the parent and closes
 * the modal, while IsLoadingSave swaps the Save label for a spinner.
 */
#nullable disable
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Editors.CompanyViews
{
    [Authorize(Roles = "User")]
    public class CompanyContactPopEdit : ComponentBase
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }
        /// <summary>
        /// Starts as an empty Company so the EditForm has a non-null Model before ShowEditor loads
        /// one; ShowEditor replaces the reference, and the form binds to whichever instance is
        /// current at render time.
        /// </summary>
        private Company company { get; set; } = new Company();


        [Parameter]
        public EventCallback DataChanged { get; set; }


        /// <summary>
        /// Set only by ShowEditor; ValidSubmit compares it with the empty string to decide whether
        /// to send the update.
        /// </summary>
        public string CompanyId { get; set; } = null;


        /// <summary>
        /// Holds the CSS display value; the initial "none" keeps the modal hidden until OpenModal
        /// runs.
        /// </summary>
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";
        private bool IsVisible { get; set; }

        /// <summary>
        /// True while the PUT is in flight; BuildFormContent reads it to show a spinner inside the
        /// Save button.
        /// </summary>
        private bool IsLoadingSave = false;

        public async Task ShowEditor(string id)
        {
            // An empty id skips the fetch and leaves CompanyId and the previously loaded company
            // in place, so the modal reopens on the last data.
            if (id != "")
            {
                CompanyId = id;
                // The result replaces company entirely, so the form edits the fetched object and
                // ValidSubmit later sends that same instance.
                company = await Http.GetFromJsonAsync<Company>("/api/Companies/{" + CompanyId + "}");
            }
            await OpenModal();
            StateHasChanged();
        }
        public async Task OpenModal()
        {
            // Display is set first and the show class only after a 100 ms pause, so the fade
            // transition has a displayed element to animate.
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        public async Task CloseModal()
        {
            // Reverses OpenModal: removing show starts the fade-out, and display becomes none only
            // after 250 ms so the animation can finish.
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            // Set before the request so the spinner replaces the Save label; the finally block
            // clears it on every exit path, including the early returns.
            IsLoadingSave=true;
            try
            {
                // When CompanyId is empty nothing is sent, and the method falls through to close
                // the modal as if saved.
                if (CompanyId!="")
                {
                    // The URL uses company.ID from the loaded object rather than CompanyId, so the
                    // target is whatever record the fetch returned.
                    var response = await Http.PutAsJsonAsync($"/api/Companies/{company.ID}", company);
                    // A non-success status returns without raising DataChanged or closing, so the
                    // modal stays open with the user's edits; because this handler is an
                    // EventCallback on this component, the component re-renders afterward and the
                    // spinner disappears.
                    if (!response.IsSuccessStatusCode)
                    {
                        return;
                    }
                    // Raised only after a successful PUT, so the parent refreshes from the saved
                    // state.
                    await DataChanged.InvokeAsync();
                }
            }
            catch (HttpRequestException)
            {
                // Network failures are handled like a failed status: nothing is raised and the
                // modal stays open.
                return;
            }
            finally
            {
                IsLoadingSave = false;
            }
            // Reached only on success or when no update was needed, since both failure paths
            // return inside the try.
            await CloseModal();
            StateHasChanged();



        }

        /// <summary>
        /// Closes without restoring the fetched values, so edits stay in company until ShowEditor
        /// is next called with an id and replaces it.
        /// </summary>
        private async Task cancel()
        {
            
            await CloseModal();
            StateHasChanged();
        }

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer can diff successive renders;
        /// keep them unique and constant when adding or moving elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");
            builder.OpenElement(2, "div");
            // With ModalClass empty this yields "modal  fade"; with "show" it becomes "modal show
            // fade", which Bootstrap's CSS uses to make the dialog visible.
            builder.AddAttribute(3, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(4, "id", "addNewCCModal");
            builder.AddAttribute(5, "tabindex", "-1");
            builder.AddAttribute(6, "aria-hidden", "true");
            // ModalDisplay carries its own semicolon, giving for example "display:block;".
            builder.AddAttribute(7, "style", "--bs-modal-width:1000px;display:" + ModalDisplay);
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "modal-content p-3 p-md-2");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-header");
            builder.OpenElement(14, "h4");
            builder.AddAttribute(15, "class", "modal-title");
            builder.AddAttribute(16, "id", "backDropModalTitle");
            builder.AddContent(17, Loc["Contact Information"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n");
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "btn-close");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(23, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(27);
            builder.AddAttribute(28, "Model", company);
            builder.AddAttribute(29, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored; the lambda returns the BuildFormContent method
            // group as a RenderFragment, so the form body reads component state directly.
            builder.AddAttribute(30, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n\n");
            builder.AddMarkupContent(32, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // The validator checks data annotations on Company properties against the form's
            // context, and the summary lists every failed message above the fields.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");
            builder.OpenComponent<ValidationSummary>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row mt-0");
            // Each field gets its own outer sequence from 6 to 10 because AddContactField opens a
            // region where numbering restarts; the expression and the getter name the same
            // property, one for validation identity and one for the current value.
            AddContactField(builder, 6, "Web", () => company.Web, () => company.Web, value => company.Web = value);
            AddContactField(builder, 7, "Phone", () => company.Phone, () => company.Phone, value => company.Phone = value);
            AddContactField(builder, 8, "Finance Phone", () => company.FinancePhone, () => company.FinancePhone, value => company.FinancePhone = value);
            AddContactField(builder, 9, "Mail", () => company.Mail, () => company.Mail, value => company.Mail = value);
            AddContactField(builder, 10, "Finance Mail", () => company.FinanceMail, () => company.FinanceMail, value => company.FinanceMail = value);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-footer px-0");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "submit");
            builder.AddAttribute(16, "class", "btn btn-primary");
            // While loading, a spinner replaces the label, and its fixed-size wrapper keeps the
            // button roughly the same size.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(17, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(18, "div");
                builder.AddContent(19, Loc["Save"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n");
            builder.OpenElement(21, "button");
            // Type button keeps Cancel from submitting the EditForm.
            builder.AddAttribute(22, "type", "button");
            builder.AddAttribute(23, "class", "btn btn-outline-secondary");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddContent(25, Loc["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddContactField(RenderTreeBuilder builder, int sequence, string label, Expression<Func<string>> valueExpression, Func<string> getValue, Action<string> setValue)
        {
            // The region scopes the inner sequence numbers, so calling this helper five times with
            // the same 0 to 17 values does not collide in the diff.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-6 pb-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputText>(4);
            builder.AddAttribute(5, "class", "form-control");
            // The same localized label serves as placeholder and floating label, and Bootstrap's
            // form-floating layout needs a placeholder present to position the label.
            builder.AddAttribute(6, "placeholder", Loc[label].Value);
            builder.AddAttribute(7, "Value", getValue());
            // Writes go through setValue into company, and creating the callback with this as
            // receiver re-renders this component after each change.
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // ValueExpression lets InputText build the FieldIdentifier tying its value to
            // validation state; the ValidationMessage below uses the same expression to show only
            // this field's errors.
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\n");
            builder.OpenElement(11, "label");
            builder.AddAttribute(12, "class", "control-label control-label-narrow");
            builder.AddContent(13, Loc[label].Value);
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n");
            builder.OpenComponent<ValidationMessage<string>>(15);
            builder.AddAttribute(16, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\n");
            builder.CloseRegion();
        }

    }
}
