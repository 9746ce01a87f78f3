/*
 * Edits one employee's settings and sync state in a dialog limited to the Admin and Config roles.
 * ShowEditor loads both records for an id and opens the dialog. ValidSubmit saves the settings,
 * then the sync state, and on success closes the dialog and raises DataChanged. reset sends the
 * settings to a reset endpoint, and cancel only closes. ShowEditor must run first, because saving
 * and reset build their URLs from the loaded records' Employee keys.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using BlazorDialog;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;

namespace SELVANO.Client.Pages.Setup.ExchangeSyncStatus
{
    [Authorize(Roles = "Admin,Config")]
    public partial class SettingsEmployeePopEdit : ComponentBase
    {
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; } = default!;

        [Inject]
        private IBlazorDialogService dialogService { get; set; } = default!;

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private SELVANO.Client.Services.AppData appData { get; set; }

        [Inject]
        HttpClient Http { get; set; }
        /// <summary>
        /// Starts as an empty instance so the form bindings have an object before ShowEditor loads
        /// one.
        /// </summary>
        private SettingsEmployee employeeSettings { get; set; } = new SettingsEmployee();

        /// <summary>
        /// Replaced in ShowEditor by the record fetched under the same id as the settings, and
        /// saved only after the settings save succeeds.
        /// </summary>
        private SyncState syncState { get; set; } = new SyncState();
        /// <summary>
        /// Set true only in ShowEditor, after both loads, and set false by cancel and by a
        /// successful save or reset.
        /// </summary>
        private bool IsVisible = false;
        private string EmployeeName = default!;

        /// <summary>
        /// Raised only after a successful save or reset, never on cancel or failure.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }

        /// <summary>
        /// Shared by every action, each of which sets Content before calling ShowAsync.
        /// </summary>
        private SfToast ToastObj { get; set; } = default!;

        public async Task ShowEditor(string id)
        {
            var se = await Http.GetFromJsonAsync<SettingsEmployee>("/api/settingsemployee/" + id);
            // On a null result the dialog is not opened.
            if (se == null)
            {
                return;
            }

            var st = await Http.GetFromJsonAsync<SyncState>("/api/syncstates/" + id);
            if (st == null)
            {
                return;
            }
            employeeSettings = se;
            EmployeeName = employeeSettings.EmployeeNavigation.FullName;
            syncState = st;
            // GetFromJsonAsync throws on an error status, so the dialog opens only after both
            // loads succeed.
            IsVisible = true;
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            // The key comes from the loaded record's Employee value, not from the id string passed
            // to ShowEditor.
            var seResponse = await Http.PutAsJsonAsync("/api/settingsemployee/" + employeeSettings.Employee.ToString(), employeeSettings);
            // A null stResponse marks a failed settings save, so the single check below covers
            // both requests. If settings return 200 but sync state returns 500, the settings stay
            // stored, an error toast shows and the dialog stays open.
            var stResponse = seResponse.IsSuccessStatusCode
                ? await Http.PutAsJsonAsync("/api/syncstates/" + syncState.Employee.ToString(), syncState)
                : null;
            if (stResponse == null || !stResponse.IsSuccessStatusCode)
            {
                ToastObj.Content = "Values could not be saved.";
                await ToastObj!.ShowAsync();
                return;
            }
            ToastObj.Content = "Values Submitted Successfully!";
            await ToastObj!.ShowAsync();
            StateHasChanged();
            // The toast sits outside the dialog, so it stays visible after the dialog closes.
            IsVisible = false;
            StateHasChanged();
            await DataChanged.InvokeAsync();
        }
        private void cancel()
        {
            // Edits stay in employeeSettings until ShowEditor reloads it.
            IsVisible = false;
            StateHasChanged();
        }

        protected async Task reset()
        {
            // Sends the in-memory settings, including edits that were never saved.
            var response = await Http.PutAsJsonAsync("/api/settingsemployee/reset/" + employeeSettings.Employee.ToString(), employeeSettings);
            // On failure the dialog stays open and DataChanged is not raised.
            if (!response.IsSuccessStatusCode)
            {
                ToastObj.Content = "Reset command could not be sent.";
                await ToastObj!.ShowAsync();
                return;
            }
            ToastObj.Content = "Reset command sent to Exchange Sync server!";
            await ToastObj!.ShowAsync();
            IsVisible = false;
            StateHasChanged();
            await DataChanged.InvokeAsync();
        }
    }
}
