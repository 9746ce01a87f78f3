/*
 * Provides a modal editor for one campaign reject reason. Call ShowEditor first: it stores the ID
 * or "new" in CampaignRejectReasonId and loads or creates the record. ValidSubmit and
 * deleteRejectReason use that same ID to choose between PUT and POST, or to skip deletion. After a
 * successful save or a confirmed delete, DataChanged lets the parent reload its list.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Services;
using SELVANO.Shared;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.CampaignRejectReasonSetup
{
    public partial class RejectReasonEditDlg : ComponentBase
    {
        [Inject]
        IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

        /// <summary>
        /// The field is initialised so that the form has a non-null object to bind before
        /// ShowEditor first runs.
        /// </summary>
        CampaignRejectReason campaignRejectReason = new CampaignRejectReason();

        [Inject]
        protected BlazorDialog.IBlazorDialogService dialogService { get; set; }

        [Inject]
        protected NavigationManager navigationManager { get; set; }

        [Inject]
        protected AppData appData { get; set; }

        [Inject]
        protected HttpClient Http { get; set; }

        [Parameter]
        public EventCallback DataChanged { get; set; }

        private bool IsVisible;

        /// <summary>
        /// Holds either "new" for a record not yet stored or the record's ID string. It is only set
        /// by ShowEditor.
        /// </summary>
        public string CampaignRejectReasonId { get; set; }

        public async Task ShowEditor(string id)
        {
            if (id != "new")
            {
                CampaignRejectReasonId = id;
                // GetFromJsonAsync throws on a failed status, so IsVisible is never set and the
                // dialog stays hidden.
                campaignRejectReason = await Http.GetFromJsonAsync<CampaignRejectReason>("/api/campaignrejectreasons/" + CampaignRejectReasonId.ToUpper());
            }
            else
            {
                CampaignRejectReasonId = id;
                campaignRejectReason = new CampaignRejectReason();
            }

            IsVisible = true;
            // StateHasChanged is needed because ShowEditor is called by the parent rather than
            // raised by an event in this component.
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            if (CampaignRejectReasonId != "new")
            {
                // On a failed status the method returns early, so the dialog stays open with the
                // user's edits and the parent is not notified.
                if (!(await Http.PutAsJsonAsync("/api/campaignrejectreasons/" + CampaignRejectReasonId.ToUpper(), campaignRejectReason)).IsSuccessStatusCode) return;
                await DataChanged.InvokeAsync();
            }
            else
            {
                var url = $"api/campaignrejectreasons";
                if (!(await Http.PostAsJsonAsync(url, campaignRejectReason)).IsSuccessStatusCode) return;
                await DataChanged.InvokeAsync();
            }
            // The dialog is hidden only after a successful save and after the parent's callback
            // has finished.
            IsVisible = false;
            StateHasChanged();
        }

        protected async Task deleteRejectReason()    
        {
            // A record that was never stored has nothing to delete, so for "new" the method does
            // nothing.
            if (CampaignRejectReasonId != "new")
            {            
                // The question, the record's Reason in quotes, and the Confirm label are joined
                // with ";" into one argument. Only the result "ok" goes on to delete.
                var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + campaignRejectReason.Reason + "'?;" + Loc["Confirm"]);                
                if (result == "ok")
                {                    
                    await Http.DeleteAsync("/api/campaignrejectreasons/" + CampaignRejectReasonId.ToUpper());
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
            }
        }

        private void cancel()
        {
            // Hiding the dialog leaves any unsaved edits in campaignRejectReason until the next
            // ShowEditor call replaces it.
            IsVisible = false;
            StateHasChanged();
        }    
    }
}
