/*
 * Renders a modal dialog that edits the KAM field of one contact and saves it back through the
 * contacts API. A caller invokes ShowEditor with an id, which loads the contact over HTTP and then
 * opens the modal. ValidSubmit sends the edited contact back with PUT and raises DataChanged so
 * the parent can refresh. The open and close helpers change two string fields, ModalDisplay and
 * ModalClass, with short delays between re-renders so the CSS fade transition can run.
 * BuildRenderTree builds the markup by hand, binds the form to the contact field and routes the
 * picker's change callback into contact.KAM.
 */
using SELVANO.Client.Pages.Selectors;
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
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ContactViews
{
    [Authorize(Roles = "User")]
    public class ContactSegmentPopEdit : ComponentBase
    {

        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        NavigationManager? navigationManager { get; set; }

        [Inject]
        AppData? appData { get; set; }

        [Inject]
        HttpClient? Http { get; set; }


        bool IsVisible;
        /// <summary>
        /// True while the PUT in ValidSubmit is in progress; while it is set, the submit button
        /// shows a spinner instead of the Save label.
        /// </summary>
        bool IsLoadingSave;

        /// <summary>
        /// Raised after the PUT completes so the owning component can reload; it is not raised on
        /// cancel or when ContactId is empty.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }

        /// <summary>
        /// Form model, starting as an empty Contact and replaced by the fetched one in ShowEditor;
        /// because EditForm is bound to this instance, picker edits write straight into it.
        /// </summary>
        Contact contact = new Contact();

        /// <summary>
        /// When ShowEditor gets an empty id, this keeps its previous value.
        /// </summary>
        public string ContactId { get; set; }


        /// <summary>
        /// With an empty id nothing is fetched and the current contact is shown as it is; otherwise
        /// the fetched contact replaces the form model before the modal opens.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "")
            {
                ContactId = id;
                contact = (await Http.GetFromJsonAsync<Contact>("/api/contacts/{" + ContactId + "}"))!;
            }

            await OpenModal();

            StateHasChanged();
        }

        /// <summary>
        /// Runs only when EditForm's DataAnnotations validation passes; the PUT target comes from
        /// contact.ID, not from ContactId.
        /// </summary>
        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;

            // When ContactId is empty the save and the DataChanged notification are skipped, but
            // the modal still closes.
            if (ContactId != "")
            {
                await Http.PutAsJsonAsync("/api/contacts/" + contact.ID, contact);
                await DataChanged.InvokeAsync();
            }

            // Reset before closing so the button shows Save again the next time the modal opens.
            IsLoadingSave = false;
            await CloseModal();
            StateHasChanged();
        }

        async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        string ModalDisplay { get; set; } = "none";

        string ModalClass { get; set; } = "";

        /// <summary>
        /// Removes the show class first so the fade-out runs, waits 250 ms, and then hides the
        /// element through display; the final StateHasChanged pushes that second change to the DOM.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// This is the reverse order of CloseModal: the element must be displayed before the show
        /// class is added, and the 100 ms gap lets the browser render it so the fade-in is not
        /// skipped.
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
        /// Sequence numbers are fixed per call site so the diff can match frames across renders;
        /// they need not be contiguous.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n        .modal-simple .btn-close {\n            top: 1rem;\n            right: 1rem;\n        }\n    </style>\n\n    ");
            builder.OpenComponent<JsInitializer>(1);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            // With ModalClass empty the class is "modal  fade"; after OpenModal it becomes "modal
            // show fade".
            builder.AddAttribute(4, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(5, "id", "addNewCCModal");
            builder.AddAttribute(6, "tabindex", "-1");
            builder.AddAttribute(7, "aria-hidden", "true");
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
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn-close");
            // The header close button calls CloseModal directly, with the same visible effect as
            // cancel.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(24, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "modal-body pb-0");
            builder.OpenComponent<EditForm>(28);
            builder.AddAttribute(29, "Model", (object)contact);
            builder.AddAttribute(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is not read here; the fields read and write the contact
            // field directly.
            builder.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(32);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationSummary>(34);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(36, "div");
                formBuilder.AddAttribute(37, "class", "row mt-0");
                formBuilder.OpenComponent<EmployeePick>(38);
                // The picker receives the current KAM's name from the navigation property (null
                // when that is not loaded) and the id, and its change callback stores the chosen
                // id in contact.KAM.
                formBuilder.AddAttribute(39, "EmployeeFullName", contact.KAMNavigation?.FullName);
                formBuilder.AddAttribute(40, "LabelName", Loc["KAM"].Value);
                formBuilder.AddAttribute(41, "EmployeeId", contact.KAM);
                formBuilder.AddAttribute(42, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, (Guid? value) =>
                {
                    contact.KAM = value;
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<Guid?>>(44);
                // The expression identifies contact.KAM, so only validation messages for that
                // field appear here.
                formBuilder.AddAttribute(45, "For", (Expression<Func<Guid?>>)(() => contact.KAM));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.OpenElement(47, "div");
                formBuilder.AddAttribute(48, "class", "modal-footer px-0 mt-3");
                formBuilder.OpenElement(49, "button");
                formBuilder.AddAttribute(50, "type", "submit");
                formBuilder.AddAttribute(51, "class", "btn btn-primary");
                // Evaluated on each render, so the spinner appears only on a render that happens
                // while IsLoadingSave is true.
                if (IsLoadingSave)
                {
                    formBuilder.AddMarkupContent(52, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
                }
                else
                {
                    formBuilder.OpenElement(53, "div");
                    formBuilder.AddContent(54, Loc["Save"].Value);
                    formBuilder.CloseElement();
                }
                formBuilder.CloseElement();
                formBuilder.OpenElement(56, "button");
                formBuilder.AddAttribute(57, "type", "button");
                formBuilder.AddAttribute(58, "class", "btn btn-outline-secondary");
                // Cancel only closes the modal, so edits made to contact stay in the model until
                // ShowEditor fetches again.
                formBuilder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                formBuilder.AddContent(60, Loc["Cancel"].Value);
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(62, "<style>\n        .form-group-narrow {\n            margin-bottom: .5rem;\n        }\n\n        .control-label-narrow {\n            margin-bottom: 0;\n            font-size: .750rem;\n        }\n\n        .edit-form-label {\n            padding-top: calc(.25rem + 1px);\n            padding-left: 15px;\n            padding-bottom: calc(.25rem + 1px);\n            font-size: .875rem;\n            line-height: 1.5;\n            font-weight: 700 !important;\n        }\n\n        .top {\n            margin-top: 15px\n        }\n    </style>");
        }
    }
}
