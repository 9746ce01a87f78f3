/*
 * Code-behind for a dialog form that creates, updates or deletes an info-pick activity through the
 * HTTP API, then has the parent browse component close the dialog. New activities are posted.
 * Existing ones are addressed by the key in Text, and their info tags are renamed or deleted under
 * that same key.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Web;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.InfoPickSetup
{
    public partial class InfoPickActivityEditForm 
    {

        [Parameter]
        public InfoPickBrowse InfoPickBrowseParent { get; set; }

        [Parameter]
        public InfoPickActivity InfoPickActivity { get; set; }

        [Parameter]
        public bool IsNewInfoPick { get; set; }

        /// <summary>
        /// Key of the activity as it was before editing; update and delete put it in the URL, while
        /// edited values travel in InfoPickActivity.
        /// </summary>
        [Parameter]
        public string Text { get; set; }


        protected async Task deleteInfoPick()
        {
            bool confirmDeleteWC = await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + InfoPickActivity.Text + "'?");
            if (confirmDeleteWC == true)
            {
                // Removes the activity and then its tags, both under the escaped Text key.
                await Http.DeleteAsync($"/api/InfoPickActivities/" + Uri.EscapeDataString(Text));
                await Http.DeleteAsync($"/api/InfoTags/" + Uri.EscapeDataString(Text));
                InfoPickBrowseParent.CloseActivityEditDialog();
            }
        }



        /// <summary>
        /// IsNewInfoPick selects POST for a new record or PUT against the old key.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (IsNewInfoPick)
            {

                await Http.PostAsJsonAsync<InfoPickActivity>("api/InfoPickActivities", InfoPickActivity);
                InfoPickBrowseParent.CloseActivityEditDialog();

            }
            else
            {
                await Http.PutAsJsonAsync<InfoPickActivity>($"/api/InfoPickActivities/" + Uri.EscapeDataString(Text), InfoPickActivity);
                // Renames the tags from the old key in Text to the edited InfoPickActivity.Text,
                // sent as a JSON string body.
                await Http.PutAsJsonAsync<string>($"/api/InfoTags/PutInfoTags/" + Uri.EscapeDataString(Text), InfoPickActivity.Text);
                InfoPickBrowseParent.CloseActivityEditDialog();
            }
        }

        private void cancel()
        {
            InfoPickBrowseParent.CloseActivityEditDialog();

        }

    }
}
