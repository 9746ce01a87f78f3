/*
 * Loads the current employee's settings from the SettingsEmployee API when the page starts, keeps
 * them in EmployeeSettings, and sends the whole object back with a PUT on save or reset.
 * UseExchange is set from ExchangeUse once at load; after that the switch handler changes only
 * UseExchange. Save and Reset each show a result message for two seconds and then clear it. Back
 * returns to the setup page.
 */
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.ExchangeUserSetup
{
    [Authorize(Roles = "User")]
    [Route("/setup/exchangesetup")]
    public partial class ExchangeUserSetup
    {
        #region Fields & Properties

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = null!;

        [Inject]
        private IBlazorDialogService dialogService { get; set; } = null!;
        [Inject]
        private NavigationManager navigationManager { get; set; } = null!;

        [Inject]
        private AppData appData { get; set; } = null!;

        [Inject]
        private HttpClient Http { get; set; } = null!;
        bool IsInitialRender { get; set; }

        private SettingsEmployee EmployeeSettings { get; set; } = new();

        private string pageTitle { get; set; } = "Exchange User Settings";

        private string Message { get; set; } = string.Empty;
        public bool UseExchange { get; set; }
        #endregion
        protected override async Task OnInitializedAsync()
        {
            // The employee ID from the shared AppData selects which settings record is read, and
            // the same ID is used later by Save and Reset.
            SettingsEmployee? settingsEmployee =
                await
                Http.GetFromJsonAsync<SettingsEmployee?>(
                                      $"/api/SettingsEmployee/{appData.CurrentEmployee.ID}");
            EmployeeSettings = settingsEmployee!;
            // Only an ExchangeUse of true turns UseExchange on; any other value leaves its default
            // of false.
            if (EmployeeSettings.ExchangeUse == true)
            {
                UseExchange = true;
            }
            IsInitialRender = true;
         

        }
        /// <summary>
        /// Checked is nullable, so both null and false switch UseExchange off.
        /// </summary>
        private void OnUseExchangeSwitchChanged(ChangeEventArgs<bool?> args)
        {
            if (args.Checked != true)
            {
                this.UseExchange = false;
            }
            else { this.UseExchange = true; }
        }
        protected void Back()
        {
            // The relative "setup" is resolved against the app's base URI, and no forced reload or
            // history replacement is made.
            navigationManager.NavigateTo("setup", false, false);
        }
        private async void Save()
        {
            HttpResponseMessage response =
            await
              Http.PutAsJsonAsync(
              $"/api/SettingsEmployee/{appData.CurrentEmployee.ID}",
              EmployeeSettings);
            // The message depends only on the HTTP status code; the response body is not read.
            Message = response.IsSuccessStatusCode ? "Values Submitted Successfully!" : "Values could not be saved!";
            // StateHasChanged is called after each Message change, first to show the text and
            // then, after the two-second delay, to remove it.
            StateHasChanged();
            await Task.Delay(2000);
            Message =string.Empty;
            StateHasChanged();
        }
        private async void Reset()
        {
            // All ten Exchange flags are cleared locally before the PUT, so the page holds the
            // same values that were sent; UseExchange itself is not changed here.
            EmployeeSettings.ExchangeUse = false;
            EmployeeSettings.ExchangeAutoSyncMails = false;
            EmployeeSettings.ExchangeAutoSyncCalendar = false;
            EmployeeSettings.ExchangeAutoSyncContacts = false;
            EmployeeSettings.ExchangeSaveAttachments = false;
            EmployeeSettings.ExchangeSyncAppointmentBody = false;
            EmployeeSettings.ExchangeOneWayAppointmentSync = false;
            EmployeeSettings.ExchangeSyncMyParticipants = false;
            EmployeeSettings.ExchangeSaveMailAsDocument = false;
            EmployeeSettings.ExchangeAutoSyncUsers = false;
            HttpResponseMessage response =
            await
              Http.PutAsJsonAsync(
              $"/api/SettingsEmployee/{appData.CurrentEmployee.ID}",
              EmployeeSettings);
            Message = response.IsSuccessStatusCode ? "Values reset successfully!" : "Values could not be reset!";
            StateHasChanged();
            await Task.Delay(2000);
            Message =string.Empty;
            StateHasChanged();
        }
    }
}
