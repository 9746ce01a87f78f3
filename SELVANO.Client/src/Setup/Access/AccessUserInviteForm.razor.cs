/*
 * Renders an e-mail form whose Send Invite button sends an invitation for the current
 * organisation. ValidSubmit checks the address with Utils.IsValidEmail, then posts an
 * InviteRequest holding the address plus the organisation id and name from AppData to
 * api/AuthZero/InviteUser. On success it awaits CloseAccessUserInviteForm on the parent
 * AccessUsersBrowse. On a rejected address or a failed request it writes the reason into message,
 * shown under the text box, and the form stays as it is.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.Grids;
using Newtonsoft.Json;
using System.IO;

using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Popups;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;

namespace SELVANO.Client.Pages.Setup.Access
{
    public class AccessUserInviteForm : ComponentBase
    {
        public   IConfiguration Configuration { get; }


        [Parameter] public SfDialog parentDialog { get; set; }
        /// <summary>
        /// Must be supplied by the parent, because ValidSubmit calls back into it to close the form
        /// once an invitation is sent.
        /// </summary>
        [Parameter]  public AccessUsersBrowse AccessUsersBrowseParent { get; set; }

        string inviteemail; 
        /// <summary>
        /// Bound two-way to the text box and also passed as the EditForm Model.
        /// </summary>
        string newemail;
        /// <summary>
        /// Status text rendered beneath the text box; each submit path overwrites it.
        /// </summary>
        string message;

        /// <summary>
        /// Starting newemail as an empty string gives the EditForm a non-null Model on its first
        /// render.
        /// </summary>
        protected override void OnInitialized()
        {
            message = "";

            newemail = "";
        }


        /// <summary>
        /// Runs from the EditForm's OnValidSubmit. The form adds no validator component, so the
        /// address is checked here.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (Client.Helpers.Utils.IsValidEmail(newemail))
            {
                // The message is set before the request is sent and is replaced if the request
                // fails.
                message = "E-mail address is valid - invitation on the way";


                // Organisation id and name come from the shared AppData state, so the invite is
                // for whichever organisation is current.
                InviteRequest sendObj = new InviteRequest();
                sendObj.email = newemail;
                sendObj.org_id = appData.CurrentOrganisation_id;
                sendObj.orgname = appData.CurrentOrganisation;

                Console.WriteLine("Submit (" + newemail + ")");

                // A failed request is reported on the form, which then stays open.
                bool sent = false;
                try
                {
                    // A non-success status or a thrown exception leaves sent false, which leads to
                    // the failure message.
                    var response = await Http.PostAsJsonAsync("api/AuthZero/InviteUser", sendObj);
                    sent = response.IsSuccessStatusCode;
                }
                catch (Exception e) { Console.WriteLine(e.ToString()); }

                if (!sent)
                {
                    message = "Invitation could not be sent";
                    StateHasChanged();
                    return;
                }

                
                // Closing is handed to the parent; the following StateHasChanged re-renders this
                // form with the success message.
                await AccessUsersBrowseParent.CloseAccessUserInviteForm();
                StateHasChanged();

            }
            else
            {
                message = "E-mail address is not valid";
                StateHasChanged();
            }


            

        }

        /// <summary>
        /// Sets the message without calling StateHasChanged, since an EventCallback bound to this
        /// component re-renders it after the handler.
        /// </summary>
        void OnInvalidSubmit()
        {
            message = "E-mail address is not valid - oninvalidsubmit";

        }

        private void cancel()
        {
   
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8");
            builder.OpenComponent<EditForm>(4);
            // Model is the current newemail string, and EditForm builds a new EditContext whenever
            // the Model instance changes.
            builder.AddAttribute(5, "Model", (object)newemail);
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            builder.AddAttribute(7, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmit));
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenElement(9, "div");
                formBuilder.AddAttribute(10, "class", "form-group");
                formBuilder.AddMarkupContent(11, "<label for=\"Email\" class=\"example-label\">Email</label>\n                ");
                formBuilder.OpenComponent<SfTextBox>(12);
                formBuilder.AddAttribute(13, "Placeholder", "Enter a valid e-mail address");
                formBuilder.AddAttribute(14, "Value", newemail);
                formBuilder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newemail = value));
                formBuilder.AddAttribute(16, "ValueExpression", (Expression<Func<string>>)(() => newemail));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(17, "\n            ");
                formBuilder.OpenElement(18, "small");
                formBuilder.AddAttribute(19, "id", "emailHelp");
                formBuilder.AddAttribute(20, "class", "form-text text-muted");
                formBuilder.AddContent(21, message);
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(22, "\n            <br>\n            ");
                formBuilder.OpenElement(23, "div");
                formBuilder.AddAttribute(24, "class", "submit-btn");
                formBuilder.OpenComponent<SfButton>(25);
                // A submit-type button, so clicking it submits the EditForm and reaches
                // ValidSubmit or OnInvalidSubmit.
                formBuilder.AddAttribute(26, "type", "submit");
                formBuilder.AddAttribute(27, "IsPrimary", true);
                formBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(29, "Send Invite");
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\n\n\n\n");
            builder.AddMarkupContent(31, "<style>\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n\n    .example-label {\n        font-size: 14px;\n        margin-bottom: 6px;\n    }\n</style>");
        }


        [Inject]   IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]   AppData appData { get; set; }
        [Inject]   BlazorDialog.IBlazorDialogService dialogService { get; set; }
        [Inject]   HttpClient Http { get; set; }


        public void SetEmail(string id)
        {
          

        }

        protected void RefreshAccessUsersGrid()
        {

        }


        /// <summary>
        /// Body of the invite POST. PostAsJsonAsync's camel-case naming leaves these lower-case
        /// names unchanged, so they become the JSON keys email, orgname and org_id.
        /// </summary>
        public class InviteRequest
        {
            public string email { get; set; }
            public string orgname { get; set; }
            public string org_id { get; set; }
        }

    }
}
