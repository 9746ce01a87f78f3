/*
 * Backs an edit dialog for an info-pick contact by sending create, update or delete requests and
 * then asking the parent browse component to close the dialog. The Text parameter keys the request
 * URLs, while InfoPickContact holds the edited values, and IsNewInfoPick chooses between POST and
 * PUT.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Setup.InfoPickSetup
{
    public partial class InfoPickContactEditForm : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Parameter]
        public InfoPickBrowse InfoPickBrowseParent { get; set; }
        [Parameter]
        public InfoPickContact InfoPickContact { get; set; }
        [Parameter]
        public Boolean IsNewInfoPick { get; set; }
        [Parameter]
        public String Text { get; set; }
        [Inject] private SfDialogService dialogService { get; set; }
        [Inject] private HttpClient Http { get; set; }
      
        protected async Task deleteInfoPick()
        {
            // The prompt quotes the contact's current Text, while the delete URLs use the Text
            // parameter.
            bool confirmed = await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + InfoPickContact.Text + "'?");

            if (confirmed)
            {
                // The contact and the tags under the same key are deleted one after the other, and
                // the dialog closes once both calls return, whatever status they give.
                await Http.DeleteAsync("/api/InfoPickContacts/" + Uri.EscapeDataString(Text));
                await Http.DeleteAsync("/api/InfoTags/" + Uri.EscapeDataString(Text));
                InfoPickBrowseParent.CloseContactEditDialog();
            }
        }
        protected async Task ValidSubmit()
        {
            if (IsNewInfoPick)
            {
                // A new entry gets one POST and no tag request.
                await Http.PostAsJsonAsync("/api/InfoPickContacts", InfoPickContact);
                InfoPickBrowseParent.CloseContactEditDialog();
            }
            else
            {
                await Http.PutAsJsonAsync("api/InfoPickContacts/" + Uri.EscapeDataString(Text), InfoPickContact);
                // The previous key goes in the URL and the edited Text is the JSON body.
                await Http.PutAsJsonAsync("/api/InfoTags/PutInfoTags/" + Uri.EscapeDataString(Text), InfoPickContact.Text);
                InfoPickBrowseParent.CloseContactEditDialog();
            }
        }
        void cancel()
        {
            // Closes without sending anything, so unsaved edits are not posted.
            InfoPickBrowseParent.CloseContactEditDialog();
        }
    }
}
