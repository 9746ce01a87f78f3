/*
 * Loads the module list from api/modules into an array for the grid. A row click flips a module's
 * Enabled flag in memory, and RowBound gives each row a "checked" or "unchecked" CSS class. Save
 * sends the whole array back with a PUT and reports the status in a toast. RefreshGrid reloads
 * from the server, so unsaved toggles are lost.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using System.Globalization;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.Modules
{
    public partial class ModulesBrowse
    {
        private SfGrid<SELVANO.Shared.Models.CrmModule> Grid;
        private SELVANO.Shared.Models.CrmModule[] modules;

        public string culture;

        public bool DisableAddUserButton = true;

        private SfToast ToastObj;
        public string Message { get; set; }

        protected override async Task OnInitializedAsync()
        {
            modules = await Http.GetFromJsonAsync<SELVANO.Shared.Models.CrmModule[]>("api/modules");
            // The add button stays disabled until the first load has returned.
            DisableAddUserButton = false;

            culture = CultureInfo.CurrentUICulture.Name;
        }

        private async Task Save()
        {
            var response = await Http.PutAsJsonAsync("api/modules", modules);
            if (response.IsSuccessStatusCode)
            {
                Message = "Successfully updated modules";
            }
            else
            {
                // A failure shows the status name, for example a 404 reads "Something went wrong
                // with error: NotFound".
                Message = "Something went wrong with error: " + response.StatusCode;
            }
            ToastObj.Content = Message;
            await ToastObj.ShowAsync();
        }
        private void Back()
        {
            NavigationManager.NavigateTo("setup");
        }

        protected async Task Refresh()
        {
            await Grid.Refresh();
        }

        protected async Task RefreshGrid()
        {
            modules = await Http.GetFromJsonAsync<SELVANO.Shared.Models.CrmModule[]>("api/modules");

            StateHasChanged();

            await Grid.Refresh();
        }

        public async Task RecordClickHandler(RecordClickEventArgs<SELVANO.Shared.Models.CrmModule> args)
        {
            // Any value other than true becomes true, so each click flips the flag; it changes the
            // row's object in memory only, and nothing is sent until Save.
            if (args.RowData.Enabled == true)
            {
                args.RowData.Enabled = false;
            }
            else
            {
                args.RowData.Enabled = true;
            }
            // Re-rendering and refreshing the grid re-runs RowBound, so the row's class matches
            // the new flag.
            StateHasChanged();
            await Grid.Refresh();
        }

        protected void RowBound(RowDataBoundEventArgs<SELVANO.Shared.Models.CrmModule> args)
        {
            if (args.Data.Enabled == true)
            {
                args.Row.AddClass(new string[] { "checked" });
            }
            else
            {
                args.Row.AddClass(new string[]{ "unchecked" });
            }
        }
    }
}
