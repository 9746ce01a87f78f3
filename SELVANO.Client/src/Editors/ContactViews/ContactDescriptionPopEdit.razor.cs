/*
 * A Blazor modal for adding to a contact's description. ShowEditor fetches the contact by id with
 * a GET and then fades the dialog in through OpenModal. On a valid submit, any typed text is
 * placed ahead of the existing description, the whole contact is sent back with a PUT, and
 * DataChanged tells the parent. A failed validation reveals the hidden full-description box.
 * Visibility depends on ModalDisplay and ModalClass, which the render tree reads; CloseModal
 * undoes OpenModal's two steps in reverse order.
 */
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
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Editors.ContactViews
{
    [Authorize(Roles = "User")]
    public class ContactDescriptionPopEdit : ComponentBase
    {
        /// <summary>
        /// Raised only in ValidSubmit after the PUT, so the parent can refresh; cancelling or
        /// closing never raises it.
        /// </summary>
        [Parameter] public EventCallback DataChanged { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] protected AppData appData { get; set; }
        [Inject] protected HttpClient Http { get; set; }
        /// <summary>
        /// Starts as an empty Contact, so the form can bind to contact.Description before
        /// ShowEditor has loaded anything.
        /// </summary>
        protected Contact contact = new Contact();

        private bool IsVisible;
        /// <summary>
        /// Set only by ShowEditor when it is given a non-empty id; ValidSubmit skips the save when
        /// this equals the empty string.
        /// </summary>
        public string ContactId { get; set; }
        private string textToAdd;
        /// <summary>
        /// While true, the row holding the full description editor is rendered with the hidden
        /// attribute. ShowEditor resets it to true and InvalidFormSubmitted sets it to false.
        /// </summary>
        private bool editHidden = true;
        private bool IsLoadingSave;
        /// <summary>
        /// Written into the outer div's inline style as the display value; "block;" puts the dialog
        /// in the layout and "none;" takes it out.
        /// </summary>
        private string ModalDisplay { get; set; } = "none";
        /// <summary>
        /// Becomes "show" to start Bootstrap's fade-in; an empty string lets the fade class run the
        /// fade-out.
        /// </summary>
        private string ModalClass { get; set; } = "";
        /// <summary>
        /// Passed to SfTextBox as HtmlAttributes so the multiline description box is rendered 20
        /// rows tall.
        /// </summary>
        private Dictionary<string, object> htmlAttribute = new Dictionary<string, object>() { { "rows", "20" } };

        /// <summary>
        /// With an empty id, the contact and the pending text are left as they are and only the
        /// modal opens. Any other id clears the pending text, hides the full editor and reloads the
        /// contact before the modal opens.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "")
            {
                editHidden = true;
                textToAdd = null;
                ContactId = id;
                // Replaces the whole contact object, so the EditForm receives a new Model on the
                // next render.
                contact = await Http.GetFromJsonAsync<Contact>($"/api/contacts/{ContactId}");

            }

            await OpenModal();
            StateHasChanged();
        }

        /// <summary>
        /// Puts the new entry first. For example, textToAdd "Called back" and Description "Met at
        /// fair" give "Called back" + Environment.NewLine + "Met at fair". The pending text is then
        /// cleared so it cannot be added twice.
        /// </summary>
        protected void textChanged()
        {
            contact.Description = textToAdd + Environment.NewLine + contact.Description;
            textToAdd = null;
        }

        /// <summary>
        /// The ValidationMessage for Description sits in the hidden row, so un-hiding that row lets
        /// the user see the error and fix it.
        /// </summary>
        private void InvalidFormSubmitted(EditContext editContext)
        {
          
            editHidden = false;
        }

        protected async Task ValidSubmit()
        {
            // Blazor re-renders at the handler's first await, so the Save button shows its spinner
            // while the PUT runs.
            IsLoadingSave = true;
            // Merges the text typed in the "Text to add" box into Description, so the PUT carries
            // it.
            if (!string.IsNullOrEmpty(textToAdd))
            {
                textChanged();
            }
            if (ContactId != "")
            {
                await Http.PutAsJsonAsync($"/api/contacts/{contact.ID}", contact);
                await DataChanged.InvokeAsync();
            }

            IsLoadingSave = false;

            await CloseModal();

            StateHasChanged();
        }

        private async Task cancel()
        {
            await CloseModal();

            StateHasChanged();
        }
        /// <summary>
        /// Dropping "show" first lets the fade-out run. After 250 ms the display is set to none so
        /// the dialog leaves the layout. The X button also calls this method.
        /// </summary>
        public async Task CloseModal()
        {

            ModalClass = "";
            await Task.Delay(250);

            ModalDisplay = "none;";

            StateHasChanged();
        }
        /// <summary>
        /// The element is made visible and rendered first, then "show" is added 100 ms later. If
        /// both changed in one render, the fade transition would have no starting state to animate
        /// from.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// A hand-built render tree. The sequence numbers are fixed per call site because Blazor's
        /// diff matches them between renders, so they must stay constant literals. It emits a style
        /// block, a JsInitializer, and the modal with its header, close button and an EditForm
        /// whose content comes from BuildForm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        top: 1rem;\n        right: 1rem;\n    }\n</style>\n");
            builder.OpenComponent<JsInitializer>(1);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(5, "id", "addNewCCModal");
            builder.AddAttribute(6, "tabindex", "-1");
            builder.AddAttribute(7, "aria-hidden", "true");
            builder.AddAttribute(8, "style", "--bs-modal-width:500px;display:" + ModalDisplay);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "modal-content p-3 p-md-2");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "modal-header");
            builder.OpenElement(15, "h4");
            builder.AddAttribute(16, "class", "modal-title");
            builder.AddAttribute(17, "id", "backDropModalTitle");
            builder.AddContent(18, (string)Loc["Description"]);
            builder.CloseElement();
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn-close");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(24, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(28);
            builder.AddAttribute(29, "Model", (object)contact);
            builder.AddAttribute(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            builder.AddAttribute(31, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidFormSubmitted));
            // The EditContext argument is ignored; BuildForm reads the component's fields
            // directly.
            builder.AddAttribute(32, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildForm(formBuilder)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs inside the EditForm's own child builder, so its sequence numbers form a separate
        /// scope from BuildRenderTree's. It adds validation, the "Text to add" area, the normally
        /// hidden full-description editor and the footer buttons.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(32);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(34);
            builder.CloseComponent();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "row");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-xl-12 col-lg-12");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-group form-group-narrow");
            builder.OpenElement(42, "label");
            builder.AddAttribute(43, "for", "text");
            builder.AddAttribute(44, "class", "control-label control-label-narrow");
            builder.AddContent(45, (string)Loc["Text to add"]);
            builder.CloseElement();
            builder.OpenComponent<InputTextArea>(47);
            builder.AddAttribute(48, "id", "text");
            builder.AddAttribute(49, "Class", "form-control");
            builder.AddAttribute(50, "placeholder", (object)Loc["Text to add"]);
            builder.AddAttribute(51, "Value", textToAdd);
            // Value, ValueChanged and ValueExpression together make up a manual two-way binding.
            // The expression gives EditContext the field identifier used for validation.
            builder.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => textToAdd = value));
            builder.AddAttribute(53, "ValueExpression", (Expression<Func<string>>)(() => textToAdd));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "row");
            // Blazor writes the hidden attribute when editHidden is true and leaves it out when it
            // is false.
            builder.AddAttribute(57, "hidden", editHidden);
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "col-xl-12 col-lg-12");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "form-group form-group-narrow");
            builder.OpenComponent<SfTextBox>(62);
            builder.AddAttribute(63, "id", "change");
            builder.AddAttribute(64, "Multiline", true);
            builder.AddAttribute(65, "HtmlAttributes", htmlAttribute);
            builder.AddAttribute(66, "CssClass", "form-control");
            builder.AddAttribute(67, "Value", contact.Description);
            // Edits made here change the loaded contact directly, so they are saved with the next
            // valid submit.
            builder.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => contact.Description = value));
            builder.AddAttribute(69, "ValueExpression", (Expression<Func<string>>)(() => contact.Description));
            builder.CloseComponent();
            builder.OpenElement(71, "label");
            builder.AddAttribute(72, "for", "change");
            builder.AddAttribute(73, "class", "control-label control-label-narrow");
            builder.AddContent(74, (string)Loc["All Descrition Text"]);
            builder.CloseElement();
            builder.OpenComponent<ValidationMessage<string>>(76);
            builder.AddAttribute(77, "For", (Expression<Func<string>>)(() => contact.Description));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "modal-footer px-0");
            builder.AddAttribute(81, "style", "padding-top:-1px");
            builder.OpenElement(82, "button");
            builder.AddAttribute(83, "type", "submit");
            builder.AddAttribute(84, "class", "btn btn-primary");
            // The submit button shows a spinner in place of its label while IsLoadingSave is true.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(85, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(86, "div");
                builder.AddContent(87, (string)Loc["Save"]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(89, "button");
            builder.AddAttribute(90, "type", "button");
            builder.AddAttribute(91, "class", "btn btn-outline-secondary");
            // Closes without saving. Edits already made to contact.Description stay in memory
            // until ShowEditor reloads the contact with a non-empty id.
            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddContent(93, (string)Loc["Cancel"]);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
