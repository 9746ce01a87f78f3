/*
 * Shows a modal dialog for changing one user's roles. It opens when ShowEditor is called with a
 * user id, which loads that user and all roles over HTTP and pre-checks the user's role ids. The
 * list box is bound two-way to selectedRoles, so ticking boxes edits that array directly. Save
 * (Submit) turns the selection into a semicolon-terminated id list, after putting back or dropping
 * certain ids, and posts it as a "setuserroles" command. Delete (removeuser) posts a "removeuser"
 * command after a confirmation. Both then raise DataChanged so the caller can reload, and every
 * footer button hides the dialog by clearing IsVisible.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Setup.Access
{
    public class AccessUserEditDlg : ComponentBase
    {
        /// <summary>
        /// Raised after Submit or removeuser has posted its command, but not on Cancel, so the
        /// owning component can refresh its data.
        /// </summary>
        [Parameter]   public EventCallback DataChanged { get; set; }

        /// <summary>
        /// Id of the user being edited. ShowEditor sets it, and it is sent as each command's
        /// Parameters; Submit and removeuser post nothing while it is an empty string.
        /// </summary>
        public string AspNetUserId { get; set; }

        /// <summary>
        /// Bound to the dialog's Visible attribute. ShowEditor sets it and every footer action
        /// clears it.
        /// </summary>
        bool IsVisible { get; set; } = false;
        private AspNetUser aspNetUser = new AspNetUser();

        /// <summary>
        /// Every role returned by api/aspnetroles, used as the list box's data source.
        /// </summary>
        AspNetRole[] aspNetRoles;

        SfListBox<string[], AspNetRole> listBoxRoles;
        bool IsCHanged = false;
        

        /// <summary>
        /// Ids of the checked roles. The list box writes into this through ValueChanged, and its
        /// field settings make each value a role's Id.
        /// </summary>
        private string[] selectedRoles { get; set; }

        /// <summary>
        /// True when the loaded user already held role id "12". Submit uses it both to put that id
        /// back if it was unchecked and to refuse granting it.
        /// </summary>
        bool OwnerRole = false;
        bool AdminRole = false;

        
        /// <summary>
        /// Loads the user before the role list, then rebuilds selectedRoles from the user's
        /// AspNetUserRoles. With an empty id nothing is fetched, and the dialog opens with whatever
        /// data the previous call left.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "")
            {
                AspNetUserId = id;
                aspNetUser = await Http.GetFromJsonAsync<AspNetUser>("/api/aspnetusers/" + AspNetUserId);
                aspNetRoles = await Http.GetFromJsonAsync<AspNetRole[]>("api/aspnetroles");

                // Reset before the loop so flags from a previously edited user don't carry over.
                OwnerRole = false;
                AdminRole = false;
                List<string> l = new List<string>();
                foreach (var role in aspNetUser.AspNetUserRoles)
                {
                    l.Add(role.RoleId);
                    if (role.RoleId == "12") OwnerRole = true;
                    if (role.RoleId == "10") AdminRole = true;
                }
                selectedRoles = l.ToArray();
            }
            IsVisible = true;
            // Requests a re-render so the dialog appears with the freshly loaded user and roles.
            StateHasChanged();
        }

        /// <summary>
        /// Asks for confirmation, then posts a "removeuser" command for the edited user whose Body
        /// lists the currently checked role ids. Declining returns early and leaves the dialog
        /// open.
        /// </summary>
        protected async Task removeuser()
        {

            if (!await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + aspNetUser.UserName + "'?"))
                return;


  
            if (AspNetUserId != "")
            {
                // Each id is followed by ";", so checked ids "90" and "10" give "90;10;".
                string body = "";
                if (selectedRoles != null)
                    foreach (string s in selectedRoles)  body = body + "" + s + ";";

                Command c = new Command
                {
                    CommandId = "removeuser",
                    Body = body,
                    Parameters = AspNetUserId
                };

                string url = "api/commands";

                // The response status is not examined, and DataChanged is raised once the post
                // completes.
                await Http.PostAsJsonAsync(url, c);
                await DataChanged.InvokeAsync();
            }
            IsVisible = false;
            StateHasChanged();
        }


        /// <summary>
        /// Builds the role list to save and posts it as a "setuserroles" command. Three checks run
        /// first, and each can show an alert and put an id at the front of the body. The loop then
        /// copies the selection, dropping "12" unless the user already had it. For example,
        /// selectedRoles ["10"] for another user with OwnerRole false gives an alert and the body
        /// "90;10;".
        /// </summary>
        protected async Task Submit()
        {
            bool found;
            bool ok = true;

            if (AspNetUserId != "")
            {


                string  body = "";

                // Id "90" is always sent: if it is unchecked, it is put back at the front of the
                // body.
                found = false;
                foreach (string role in selectedRoles)
                    if (role == "90") 
                        found = true;
                if (!found)
                {
                    await dialogService.AlertAsync("The user have to have the role User !");
                    body += "90;";
                }

         
                // Id "10" is put back only when the edited user is appData.CurrentAspNetUserId, so
                // users cannot uncheck it on their own account.
                found = false;
                foreach (string role in selectedRoles)
                    if (role == "10") found = true;
                if (!found && AspNetUserId == appData.CurrentAspNetUserId)
                {
                    await dialogService.AlertAsync("The logged in user cannot have the Admin role removed.");
                    body += "10;";
                }


                // If the user held "12" when loaded and it is now unchecked, it is put back; for
                // example, OwnerRole true with selection ["90"] gives "12;90;".
                found = false;
                foreach (string role in selectedRoles)
                    if (role == "12") found = true;
                if (OwnerRole && !found)
                {
                    await dialogService.AlertAsync("The owner role can only be changed by contacting WelnoRex Support.");
                    body += "12;";
                }
              

                if(selectedRoles !=null)
                {
                    // ok is reset after every id, so a refused "12" is the only id left out. An id
                    // put back above cannot appear twice, because it was put back only when it was
                    // missing from selectedRoles.
                    foreach (string kp in selectedRoles)
                    {
                        if (kp == "12" && OwnerRole == false)
                        {
                            await dialogService.AlertAsync("Assigning a owner role can only be done by contacting WelnoRex Support.");
                            ok = false;
                        }
                        if (ok) body += "" + kp + ";";
                        ok = true;

                    }
                }


                Command c = new Command
                {
                    CommandId = "setuserroles",
                    Body = body,
                    Parameters = AspNetUserId
                };

                string url = "api/commands";

                await Http.PostAsJsonAsync(url, c);
                await DataChanged.InvokeAsync();
            }
            IsVisible = false;
            StateHasChanged();
        }
          
                
        /// <summary>
        /// Hides the dialog without posting anything or raising DataChanged. Unsaved ticks stay in
        /// selectedRoles until the next ShowEditor reloads them.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Builds the dialog by hand: a header with the user name, a checkbox list box of roles,
        /// and Save, Cancel and Delete buttons. Sequence numbers must stay fixed and unique within
        /// each builder, because Blazor diffs renders by them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "600px");
            builder.AddAttribute(2, "MinHeight", "200px");
            builder.AddAttribute(3, "AllowDragging", true);
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "ShowCloseIcon", true);
            builder.AddAttribute(6, "Visible", IsVisible);
            // Keeps IsVisible in step when the dialog closes itself, for example through the close
            // icon, so a later ShowEditor can reopen it.
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(9);
                dialogBuilder.AddAttribute(10, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(11, Loc["AssignRemoveRoles"].Value);
                    headerBuilder.AddContent(12, ": ");
                    headerBuilder.AddContent(13, aspNetUser.UserName);
                }));
                dialogBuilder.AddAttribute(14, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(15, "div");
                    contentBuilder.AddAttribute(16, "class", "row");
                    contentBuilder.OpenElement(17, "div");
                    contentBuilder.AddAttribute(18, "class", "col-xl-12 col-lg-12");
                    contentBuilder.OpenElement(19, "div");
                    contentBuilder.OpenComponent<SfListBox<string[], AspNetRole>>(20);
                    // aspNetRoles stays null until the first ShowEditor call loads it.
                    contentBuilder.AddAttribute(21, "DataSource", (IEnumerable<AspNetRole>)aspNetRoles);
                    contentBuilder.AddAttribute(22, "Value", selectedRoles);
                    contentBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string[]>(this, value => selectedRoles = value));
                    contentBuilder.AddAttribute(24, "ValueExpression", (Expression<Func<string[]>>)(() => selectedRoles));
                    contentBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(listBuilder =>
                    {
                        // Text shows each role's Name and Value stores its Id, so selectedRoles
                        // holds ids, which is what ShowEditor fills and Submit compares.
                        listBuilder.OpenComponent<ListBoxFieldSettings>(26);
                        listBuilder.AddAttribute(27, "Text", "Name");
                        listBuilder.AddAttribute(28, "Value", "Id");
                        listBuilder.CloseComponent();
                        listBuilder.AddMarkupContent(29, "\n                            ");
                        listBuilder.OpenComponent<ListBoxSelectionSettings>(30);
                        listBuilder.AddAttribute(31, "ShowCheckbox", true);
                        listBuilder.AddAttribute(32, "ShowSelectAll", false);
                        listBuilder.CloseComponent();
                    }));
                    // Stores the rendered list box instance in listBoxRoles.
                    contentBuilder.AddComponentReferenceCapture(33, value => listBoxRoles = (SfListBox<string[], AspNetRole>)value);
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.AddAttribute(34, "FooterTemplate", (RenderFragment)(footerBuilder =>
                {
                    footerBuilder.OpenElement(35, "div");
                    footerBuilder.OpenElement(36, "input");
                    footerBuilder.AddAttribute(37, "type", "button");
                    footerBuilder.AddAttribute(38, "value", Loc["Save"].Value);
                    // Save runs Submit, Cancel runs cancel and Delete runs removeuser.
                    footerBuilder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                    footerBuilder.AddAttribute(40, "class", "btn btn-success");
                    footerBuilder.CloseElement();
                    footerBuilder.AddMarkupContent(41, "\n                ");
                    footerBuilder.OpenElement(42, "input");
                    footerBuilder.AddAttribute(43, "type", "button");
                    footerBuilder.AddAttribute(44, "value", Loc["Cancel"].Value);
                    footerBuilder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
                    footerBuilder.AddAttribute(46, "class", "btn btn-secondary");
                    footerBuilder.CloseElement();
                    footerBuilder.AddMarkupContent(47, "\n                ");
                    footerBuilder.OpenElement(48, "input");
                    footerBuilder.AddAttribute(49, "type", "button");
                    footerBuilder.AddAttribute(50, "value", Loc["Delete"].Value);
                    footerBuilder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, removeuser));
                    footerBuilder.AddAttribute(52, "class", "btn btn-danger");
                    footerBuilder.CloseElement();
                    footerBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(53, "\n\n");
            // The style block is rendered after the dialog rather than inside it.
            builder.AddMarkupContent(54, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n</style>");
        }

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] protected SfDialogService dialogService { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }
    }


}
