/*
 * Admin/Config setup page that loads connection settings, debtor templates and relations from the
 * API when it initialises, then writes the settings and the templates back with two PUT requests
 * when saved, reporting the result in a toast. The password field is filled with asterisks
 * whenever a password is already stored, and Save forwards it only when the user has replaced that
 * text.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using BlazorDialog;
using static System.Net.WebRequestMethods;
using Syncfusion.Blazor.Lists;

namespace SELVANO.Client.Pages.Setup.ERPSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/setup/uniconta")]
    public partial class UnicontaSetup : ComponentBase
    {
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        IBlazorDialogService dialogService { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        private UconSettings uconsettings { get; set; } = new UconSettings();
        /// <summary>
        /// Loaded once at start-up and sent back whole in Save, so every edit made to its items is
        /// persisted together.
        /// </summary>
        UconTemplateDebtor[] uconTemplateDebtor;
        private List<Relation> relationList = new List<Relation>();
        /// <summary>
        /// Password text box value; it starts as asterisks when Pw is non-empty, and also when Pw
        /// is null, because null is not equal to "".
        /// </summary>
        private string enterpw { get; set; }
        SfToast ToastObj { get; set; }
        private ExchangeGlobalSetting exchangeglobal { get; set; } = new ExchangeGlobalSetting();
        protected override async Task OnInitializedAsync()
        {
            uconsettings = await Http.GetFromJsonAsync<SELVANO.Shared.Models.UconSettings>("/api/uconsettings");
            
            uconTemplateDebtor = await Http.GetFromJsonAsync<UconTemplateDebtor[]>("/api/ucontemplatedebtors");
            var apiBeatResult = await Http.GetFromJsonAsync<Relation[]>("/api/relations");
            // A null response leaves the relation list empty.
            if (apiBeatResult != null)
            {
                relationList = apiBeatResult.ToList();
            }
            if (uconsettings.Pw != "") {
                enterpw = "**********************************";
            }
            else { enterpw = ""; }
        }
        private void Back()
        {
            navigationManager.NavigateTo("setup", false);
        }
        private async void Save()
        {
            // Example: left as "****…", EnterPw stays unset; typed "abc", EnterPw becomes "abc". A
            // typed password beginning with "**" is also not sent.
            if (!enterpw.StartsWith("**")) {
                uconsettings.EnterPw = enterpw ;
            }
            bool saved;
            try
            {
                var settingsResponse = await Http.PutAsJsonAsync("/api/uconsettings",uconsettings);
                var debtorsResponse = await Http.PutAsJsonAsync("/api/ucontemplatedebtors",uconTemplateDebtor);
                // Reports success only if both requests succeed; the settings PUT is sent before
                // the templates PUT.
                saved = settingsResponse.IsSuccessStatusCode && debtorsResponse.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                saved = false;
            }
            ToastObj.Content = saved ? "Values Submitted Successfully!" : "Values could not be submitted.";
            await ToastObj.ShowAsync();
            // Waits two seconds after the toast appears, then re-renders.
            await Task.Delay(2000);
            StateHasChanged();
        }
        private void AddTemplate()
        {

        }
        private void SyncAsap()
        {

        }
    }
}
