using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;

using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Authorization;
using System;
using Syncfusion.Blazor.Cards;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.Legal
{
   /// <summary>
   /// Only users in the Admin or Config role can reach this route.
   /// </summary>
   [Authorize(Roles="Admin,Config")]
   [Route("/legal/confirmgdpr")]

    public class ConfirmGDPRagreement : ComponentBase
    {
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private HttpClient HttpClient  { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }

        [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }
        [Inject] private HttpClient Http { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Nullable because the switch component is typed bool?; Change treats null as unchecked
        /// through GetValueOrDefault.
        /// </summary>
        private bool? isChecked = false;
        private string username = "<none>";
        private string acceptdate = "<none>";
        /// <summary>
        /// Filled from the authentication state in OnInitializedAsync; Change copies it into
        /// username when acceptance is recorded.
        /// </summary>
        private string currentuser = "";

        /// <summary>
        /// Holds the records returned by api/GDPR; only element 0 is ever read.
        /// </summary>
        SettingsAdProtect[] SettingsAdProtect;


         /// <summary>
         /// Calls the browser's window.open through JS interop with target "_blank", so the
         /// agreement PDF opens in a new tab.
         /// </summary>
         private async Task Download()
        {
          await  this.JSRuntime.InvokeVoidAsync("open", "https://downloads.example/legal/data-processing-agreement.pdf", "_blank");
        }

        protected override async Task OnInitializedAsync()
        {
            var loginUser = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
            currentuser = loginUser.User.Identity.Name;

            SettingsAdProtect = await Http.GetFromJsonAsync<SettingsAdProtect[]>("api/GDPR");

            if (SettingsAdProtect.Count() > 0) {
                this.isChecked = SettingsAdProtect[0].Accepted;
                this.username = SettingsAdProtect[0].UserName;
                 // The date is formatted with the current culture's default DateTime format.
                 this.acceptdate = SettingsAdProtect[0].Date.ToString();
            }

        }

       /// <summary>
       /// Branches on the field isChecked rather than on args, so it acts on whatever value the
       /// CheckedChanged binding has stored.
       /// </summary>
       private async void Change(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            if (isChecked.GetValueOrDefault()) {

            this.username = currentuser;
            // The timestamp is formatted as text and then parsed back by Convert.ToDateTime with
            // the same culture, so the posted Date carries whole seconds only.
            this.acceptdate  = DateTime.Now.ToString();

            // Every posted record carries the fixed ID 1.
            SettingsAdProtect SettingsAdProtect = new SettingsAdProtect() { ID = 1,  UserName = this.username, Date = Convert.ToDateTime(this.acceptdate), Accepted = true };

            await Http.PostAsJsonAsync<SettingsAdProtect>("api/GDPR",SettingsAdProtect);
            }else{

            this.username = "<none>";
            this.acceptdate = "<none>";

            // The DELETE carries no id; the endpoint alone decides what is removed.
            await Http.DeleteAsync(@"api/GDPR");
            }
            // Needed so the footer line picks up the new username and acceptdate.
            StateHasChanged();
        }

        /// <summary>
        /// Hand-built render tree; each sequence number must stay a fixed constant for its position
        /// so the renderer can diff frames correctly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfCard>(0);
            builder.AddAttribute(1, "ID", "BasicCard");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(3);
                cardBuilder.AddAttribute(4, "Title", "Bekræft GDPR visning");
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(5, "\n    ");
                cardBuilder.OpenComponent<CardContent>(6);
                cardBuilder.AddAttribute(7, "Content", "WelnoRex kan benyttes til områder, der falder inden for lovgivningen i den Europæiske Databeskyttelsesforordning (GDPR).\nDet er dit ansvar at vurdere, hvorvidt dette gælder for din virksomhed.\n\nSåfremt det gælder - eller du er i tvivl - nedtages WelnoRex Databehandleraftale til underskrift.\nEfter underskrift fra din virsomheds dataansvarlige, sender du PDF til WelnoRex, hvorfra du vil modtage en kopi med vor underskrift.");
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(8, "\n    ");
                cardBuilder.OpenComponent<CardFooter>(9);
                cardBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(footerBuilder =>
                {
                    footerBuilder.OpenComponent<CardFooterContent>(11);
                    footerBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenElement(13, "button");
                        contentBuilder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Download));
                        contentBuilder.AddContent(15, "Hent databehandleraftale");
                        contentBuilder.CloseElement();
                        contentBuilder.AddMarkupContent(16, "\n            <br>\n            ");
                        contentBuilder.AddMarkupContent(17, "<label>Bekræft at du har læst aftalen</label>\n            ");
                        contentBuilder.OpenComponent<SfSwitch<bool?>>(18);
                        // ValueChange triggers Change, while Checked, CheckedChanged and
                        // CheckedExpression form the two-way binding that writes the switch value
                        // into isChecked.
                        contentBuilder.AddAttribute(19, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?>>(this, Change));
                        contentBuilder.AddAttribute(20, "Checked", isChecked);
                        contentBuilder.AddAttribute(21, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => { isChecked = value; }));
                        contentBuilder.AddAttribute(22, "CheckedExpression", (Expression<Func<bool?>>)(() => isChecked));
                        contentBuilder.CloseComponent();
                    }));
                    footerBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
                // After the card content, a line shows who accepted and when, taken from username
                // and acceptdate.
                cardBuilder.AddMarkupContent(23, "\n\n    Accepteret af '");
                cardBuilder.AddContent(24, username);
                cardBuilder.AddContent(25, "' den '");
                cardBuilder.AddContent(26, acceptdate);
                cardBuilder.AddMarkupContent(27, "'\n\n");
            }));
            builder.CloseComponent();
        }
    }
 }
