/*
 * Edits a single campaign, or creates one when the route id is "new", through the campaigns web
 * API. On load it fetches the existing campaign and records the current page in the shared history
 * kept by appData. Saving chooses PUT for an existing campaign or POST for a new one. Deleting,
 * saving and cancelling all navigate back through that history.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using BlazorDialog;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.SplitButtons;

namespace SELVANO.Client.Pages.CampaignViews
{
    public partial class CampaignEdit : ComponentBase
    {
        [Parameter]
        public string CampaignId { get; set; }

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }

        /// <summary>
        /// Starts empty so the form can bind before loading finishes, and stays empty for a new
        /// campaign.
        /// </summary>
        private Campaign campaign = new Campaign();

        private Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
        {{ "rows", "16"}};

        protected override async Task OnInitializedAsync()
        {
            if (CampaignId == "new") // New
            {
               campaign = new Campaign();
            } else
            {
                // The id is upper-cased for this fetch only; the delete call uses it as given.
                campaign = await Http.GetFromJsonAsync<Campaign>("/api/campaigns/" + CampaignId.ToUpper());
                // Only existing campaigns are added to the history that the go-back navigation
                // later reads.
                appData.AddPageToHistory(navigationManager.Uri);
            }
        }

        protected async Task ValidSubmit()
        {
            if (CampaignId != "new") // Update
            {
                var response = await Http.PutAsJsonAsync($"/api/campaigns/{campaign.ID}", campaign);
                if (response.IsSuccessStatusCode)
                {
                    navigationManager.NavigateTo(appData.GetGoBackPage(), false);
                }
                else
                {
                    var ex = await response.Content.ReadAsStringAsync();
                    // The dialog text is the server's response body joined to a fixed string by a
                    // semicolon, the same layout the delete confirmation uses.
                    await dialogService.ShowDialog("alert-dialog", ex + ";Error on save");
                }
            }
            else // Insert
            {
                var uri = "api/campaigns";
                var response = await Http.PostAsJsonAsync(uri, campaign);
                var result = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The new id comes back as a JSON string, so its quotes are stripped before
                    // parsing; a body that is not a GUID makes the constructor throw.
                    result = result.Replace("\"", "");
                    Guid newId = new Guid(result);
                    navigationManager.NavigateTo("campaign/view/" + newId.ToString(), false);
                }
                else
                {
                    navigationManager.NavigateTo("/", false);
                }
            }
        }

        protected async Task deleteCampaign()
        {
            if (CampaignId != "")
            {
                var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + campaign.Subject + "'?" + ";" + Loc["Confirm"]);
                // Any answer other than "ok", including closing the dialog, cancels the delete.
                if (result != "ok")
                {
                    return; //Cancel
                }

                await Http.DeleteAsync("/api/campaigns/" + CampaignId);
                // This page's own history entry is popped first, so going back does not return to
                // the deleted campaign.
                appData.PopBackPage();
                navigationManager.NavigateTo(appData.GetGoBackPage(), false);
            }
        }

        private void cancel()
        {
            navigationManager.NavigateTo(appData.GetGoBackPage(), false);
        }

    }
}
