/*
 * Lets the user edit one campaign target, chosen by the route id, and save it back to the API with
 * a PUT. OnInitializedAsync loads the target and fills three lookup caches in the shared appData,
 * but only caches that are still null, so later pages reuse them. TrySave is the common save step:
 * on success it reloads the target from the server and re-renders. The company and contact
 * navigation actions only leave the page after a successful save. The postpone actions move the
 * next call date through LocalNextCall, which converts between local time and the UTC value stored
 * on the target.
 */
using BlazorDialog;
using Blazored.LocalStorage;
using SELVANO.Client.Helpers;
using SELVANO.Client.Pages.Dialogs;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;

namespace SELVANO.Client.Pages.CampaignViews
{
    [Route("/campaigncall/edit/{CampaignTargetId}")]
    public partial class CampaignCallEdit
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private IBlazorDialogService dialogService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject] HttpClient Http { get; set; }

        [Parameter]
        public string CampaignTargetId { get; set; }

        private SfTab tabs;

        private ContactPick contactPick;

        private CampaignTarget target = new CampaignTarget();

        private SfMenu<MenuItem> MenuObj;

        private Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
        {
            { "rows", "16" }
        };

        /// <summary>
        /// Shows NextCall in local time and writes back UTC, so every postpone step below does its
        /// arithmetic in local time. A null NextCall reads as null, and assigning null clears it.
        /// </summary>
        public DateTime? LocalNextCall
        {
            get { return target.NextCall?.ToLocalTime(); }
            set
            {
                if (value is not null) target.NextCall = ((DateTime)value).ToUniversalTime();
                else target.NextCall = null;
            }
        }

        #region Lifecycle

        protected override async Task OnInitializedAsync()
        {
            // The triple braces emit literal braces, so the request path is the id wrapped in
            // braces. The PUT calls below use target.ID without braces.
            target = await Http.GetFromJsonAsync<CampaignTarget>($"/api/campaigntargets/{{{CampaignTargetId}}}");
            // Records this page in the shared history held by appData.
            appData.AddPageToHistory(navigationManager.Uri);
            if (appData.CampaignTargetStatusCache == null) // Fill it if not loaded in appData yet
            {
                appData.CampaignTargetStatusCache = await Http.GetFromJsonAsync<CampaignTargetStatus[]>("api/campaigntargetStatuses");
            }
            if (appData.AcceptReasonCache == null) // Fill it if not loaded in appData yet
            {
                appData.AcceptReasonCache = await Http.GetFromJsonAsync<CampaignAcceptReason[]>("api/campaignacceptreasons");
            }
            if (appData.RejectReasonCache == null) // Fill it if not loaded in appData yet
            {
                appData.RejectReasonCache = await Http.GetFromJsonAsync<CampaignRejectReason[]>("api/campaignrejectreasons");
            }
        }

        /// <summary>
        /// On success this goes straight back to the browse list without reloading the target,
        /// unlike TrySave. On failure the response body plus ";Error on save" is shown in the alert
        /// dialog.
        /// </summary>
        protected async Task ValidSubmit()
        {
            var response = await Http.PutAsJsonAsync($"/api/campaigntargets/{target.ID}", target);
            if (response.IsSuccessStatusCode)
            {
                navigationManager.NavigateTo($"/mycall/browse");
            }
            else
            {
                var ex = await response.Content.ReadAsStringAsync();
                await dialogService.ShowDialog("alert-dialog", ex + ";Error on save");
            }
        }

        /// <summary>
        /// Closed follows the chosen status's SetClose flag. A cleared selection, or a status whose
        /// SetClose is not true, reopens the target.
        /// </summary>
        public void StatusChanged(ChangeEventArgs<int?, CampaignTargetStatus> args)
        {
            if (args.ItemData != null)
            {
                if (args.ItemData.SetClose == true) target.Closed = true;
                else target.Closed = false;
            }
            else
            {
                target.Closed = false;
            }
        }

        #endregion

        #region Button handling + Dropdown menu
        /// <summary>
        /// Requires Company to have a value. The upper-cased string form of Company becomes the
        /// route segment.
        /// </summary>
        protected async Task GotoCompany()
        {
            if (!await TrySave()) return;
            navigationManager.NavigateTo("company/view/" + target.Company.Value.ToString().ToUpper());
        }

        protected async Task Save()
        {
            await TrySave();
        }

        /// <summary>
        /// Returns false after showing the error, so callers can stop before navigating. On success
        /// it reloads the target so the form shows what the server stored.
        /// </summary>
        private async Task<bool> TrySave()
        {
            var response = await Http.PutAsJsonAsync($"/api/campaigntargets/{target.ID}", target);
            if (!response.IsSuccessStatusCode)
            {
                var ex = await response.Content.ReadAsStringAsync();
                await dialogService.ShowDialog("alert-dialog", ex + ";Error on save");
                return false;
            }
            target = await Http.GetFromJsonAsync<CampaignTarget>($"/api/campaigntargets/{{{CampaignTargetId}}}");
            StateHasChanged();
            return true;
        }
        

        /// <summary>
        /// Leaves without a PUT, so edits held only in memory are dropped.
        /// </summary>
        private void cancel()
        {
            navigationManager.NavigateTo($"/mycall/browse");
        }

        /// <summary>
        /// Requires NextCall to be set, because .Value is read on it. Only positive arguments
        /// apply, in the order hours, days, weeks, months, and each step goes through the setter.
        /// For example, local 10:00 with PostPone(2,0,0,0) becomes 12:00 local, stored as UTC.
        /// </summary>
        private void PostPone(int hour,int day, int week, int month)
        {
            if (hour > 0) LocalNextCall = LocalNextCall.Value.AddHours(hour);
            if (day > 0) LocalNextCall = LocalNextCall.Value.AddDays(day);
            // A week is added as seven days, so 2 weeks moves the date 14 days.
            if (week > 0) LocalNextCall = LocalNextCall.Value.AddDays(week*7);
            if (month > 0) LocalNextCall = LocalNextCall.Value.AddMonths(month);
        }

        /// <summary>
        /// Menu item ids select the action, and an unmatched id does nothing. The postpone items
        /// only change the in-memory target; they are not saved until a save runs.
        /// </summary>
        private async Task MenuSelected(MenuEventArgs<MenuItem> args)
        {
            switch (args.Item.Id)
            {
                case "save":
                    await Save();
                    break;
                case "navigatecompany":
                    if (!await TrySave()) break;
                    navigationManager.NavigateTo("company/view/" + target.Company.Value.ToString().ToUpper());
                    break;
                case "navigatecontact":
                    if (!await TrySave()) break;
                    navigationManager.NavigateTo("contact/view/" + target.Contact.Value.ToString().ToUpper());
                    break;
                // Sets the next call to the current local time, which replaces any earlier value
                // rather than shifting it.
                case "pp-now":
                    LocalNextCall = DateTime.Now;
                    break;
                case "pp-nexthour":
                    // Replaces the value with what the helper returns for the current local time,
                    // not an offset from the existing value.
                    LocalNextCall = Utils.GetNextFullHourSlotStart(DateTime.Now);
                    break;
                case "pp-1hour":
                    PostPone(1,0,0,0);
                    break;
                case "pp-2hour":
                    PostPone(2, 0, 0, 0);
                    break;
                case "pp-4hour":
                    PostPone(4, 0, 0, 0);
                    break;
                case "pp-1day":
                    PostPone(0, 1, 0, 0);
                    break;
                case "pp-2day":
                    PostPone(0, 2, 0, 0);
                    break;
                case "pp-3day":
                    PostPone(0, 3, 0, 0);
                    break;
                case "pp-5day":
                    PostPone(0, 5, 0, 0);
                    break;
                case "pp-1week":
                    PostPone(0, 0, 1, 0);
                    break;
                case "pp-2week":
                    PostPone(0, 0, 2, 0);
                    break;
                case "pp-3week":
                    PostPone(0, 0, 3, 0);
                    break;
                case "pp-4week":
                    PostPone(0, 0, 4, 0);
                    break;
                case "pp-2month":
                    PostPone(0, 0, 0, 2);
                    break;
                case "pp-3month":
                    PostPone(0, 0, 0, 3);
                    break;
                case "pp-6month":
                    PostPone(0, 0, 0, 6);
                    break;
            }; 
        }

        #endregion
    }
}
