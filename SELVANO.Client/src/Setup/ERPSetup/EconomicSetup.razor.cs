/*
 * Backs a settings page for an ERP accounting integration. On initialization it fetches the
 * integration settings and several lookup lists from the API, and those lists feed the page's
 * grids. Save writes the edited settings back with a PUT. The token field shows a mask instead of
 * the stored token, so Save uses the masked value in faketoken to tell whether the user typed a
 * new token. The command methods each post a fresh CmdEcon record to api/cmdecons. MenuSelected
 * switches which section selectedView shows.
 */
namespace SELVANO.Client.Pages.Setup.ERPSetup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Logging;
    using Microsoft.JSInterop;
    using SELVANO.Shared;
    using SELVANO.Shared.Models;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Notifications;
    using Syncfusion.Blazor;
    using Microsoft.Extensions.Localization;
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services;
    using BlazorDialog;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.Navigations;
    using System.Text.Json;
    using Syncfusion.Blazor.Cards;
    using Syncfusion.Blazor.Buttons;

    public partial class EconomicSetup : ComponentBase
    {
        /// <summary>
        /// Replaced by the GET result in OnInitializedAsync, so it can become null when the
        /// response body is JSON null; settingsLoaded records that outcome for Save.
        /// </summary>
        EconSetting econsettings = new EconSetting();
        private List<Relation> relationList = new List<Relation>();
        List<EconEmployee> econEmployeeList = new List<EconEmployee>();
        List<EconDebtorGroup> econDebtorGroupList = new List<EconDebtorGroup>();
        /// <summary>
        /// This list and UnitList are created in OnInitializedAsync, not here, before any fetch
        /// runs.
        /// </summary>
        List<EconProductGroup> econProductGroupList;
        List<Unit> UnitList;
        SfGrid<Unit> econUnitGrid = default!;
        SfGrid<EconEmployee> econEmployeeGrid = default!;
        SfGrid<EconDebtorGroup> econDebtorGrid = default!;
        SfGrid<EconProductGroup> econProductGrid = default!;
        CmdEcon command = new CmdEcon();
        private bool settingsLoaded;
        /// <summary>
        /// Holds either the asterisk mask or the text the user typed; Save compares it against that
        /// exact mask string.
        /// </summary>
        private string faketoken { get; set; }
        /// <summary>
        /// One of "econ", "lookup" or "other", set by MenuSelected.
        /// </summary>
        string selectedView { get; set; } = "econ";
        List<int> createLevel = new List<int> { 0, 1, 2 };
        SfMenu<MenuItem> MenuObj;
        private SfToast ToastObj { get; set; }
        /// <summary>
        /// The fetches run one after another inside one try block, so a failure stops the remaining
        /// ones; for example, if the units call throws, the employee, debtor group and product
        /// group lists stay empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            econProductGroupList = new List<EconProductGroup>();
            UnitList = new List<Unit>();
            try

            {
                econsettings = await Http.GetFromJsonAsync<EconSetting>($"/api/econsettings");
                // False when the settings GET returns null, which makes Save refuse to send
                // anything.
                settingsLoaded = econsettings != null;
                Relation[] list = await Http.GetFromJsonAsync<Relation[]>($"/api/relations");

                // A null array keeps the empty list already assigned, so the grids never bind to
                // null.
                if (list != null)
                {
                    relationList = list.ToList();
                }
                Unit[] list2 = await Http.GetFromJsonAsync<Unit[]>($"api/units");
                if (list2 != null)
                {
                    UnitList = list2.ToList();
                }
                EconEmployee[] list3 = await Http.GetFromJsonAsync<EconEmployee[]>($"/api/econemployees");
                if (list3 != null)
                {
                    econEmployeeList = list3.ToList();
                }
                EconDebtorGroup[] list4 = await Http.GetFromJsonAsync<EconDebtorGroup[]>($"/api/econdebtorgroups");
                if (list4 != null)
                {
                    econDebtorGroupList = list4.ToList();
                }
                EconProductGroup[] list5 = await Http.GetFromJsonAsync<EconProductGroup[]>($"/api/econproductgroups");
                if (list5 != null)
                {
                    econProductGroupList = list5.ToList();
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            // A non-empty stored token shows the asterisk mask; an empty one shows an empty field,
            // so typing into it counts as a new token.
            if(econsettings.Token != "")
            {
                faketoken = "**********************************";
            }
            else
            {
                faketoken = "";
            }
        }

        private void Back()
        {
            navigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Save is async void because it is bound both to the button's OnClick and to the form's
        /// OnValidSubmit. Exceptions from the PUT are caught here, and the success toast is shown
        /// only when the response reports success.
        /// </summary>
        public async void Save()
        {
            // Blocks a PUT of the empty default EconSetting when loading failed.
            if (!settingsLoaded)
            {
                ToastObj.Content = "Settings could not be loaded. Nothing was saved.";
                await ToastObj.ShowAsync();
                return;
            }
            // If the field still holds the mask, EnterToken keeps its loaded value. If the user
            // typed "abc", then EnterToken becomes "abc" and is sent.
            if (faketoken != "**********************************")
            {
                econsettings.EnterToken = faketoken;
            }
            try
            {
                var response = await Http.PutAsJsonAsync($"/api/econsettings", econsettings);
                // A non-success status shows the failure toast and returns before the success
                // message.
                if (!response.IsSuccessStatusCode)
                {
                    ToastObj.Content = "Values could not be saved.";
                    await ToastObj.ShowAsync();
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ToastObj.Content = "Values could not be saved.";
                await ToastObj.ShowAsync();
                return;
            }
            ToastObj.Content = "Values Submitted Successfully!";
            await ToastObj.ShowAsync();
            // Waits two seconds after the success toast and then re-renders.
            await Task.Delay(2000);
            StateHasChanged();
        }
        /// <summary>
        /// Refreshes the debtor, unit, product and employee grids in turn, then re-renders.
        /// </summary>
        private async Task Refresh()
        {
            await econDebtorGrid.Refresh();
            await econUnitGrid.Refresh();
            await econProductGrid.Refresh();
            await econEmployeeGrid.Refresh();
            StateHasChanged();
        }
        /// <summary>
        /// Each command method queues a new CmdEcon with a fresh Guid and Taken set to false. It
        /// posts the record and then shows a toast without checking the response status or catching
        /// exceptions.
        /// </summary>
        private async Task ResetEconSync()
        {
            CmdEcon econ = new CmdEcon();
            econ.Command = "reseteconomicsynchronization";
            econ.Taken = false;
            econ.Id = Guid.NewGuid();
            await Http.PostAsJsonAsync($"api/cmdecons", econ);
            ToastObj.Content = "Reset economic sync";
            // This toast call is not awaited, so the method can finish before the toast is shown.
            ToastObj.ShowAsync();
        }
        private async Task SyncEconASAP()
        {
            CmdEcon econ = new CmdEcon();
            econ.Command = "requesteconomicsyncasap";
            econ.Taken = false;
            econ.Id = Guid.NewGuid();
            await Http.PostAsJsonAsync($"api/cmdecons", econ);
            ToastObj.Content = "Requesting economic sync ASAP";
            ToastObj.ShowAsync();
        }
        private async Task SyncFull()
        {
            CmdEcon econ = new CmdEcon();
            econ.Command = "syncfull";
            econ.Taken = false;
            econ.Id = Guid.NewGuid();
            await Http.PostAsJsonAsync($"api/cmdecons", econ);
            ToastObj.Content = "Fully synchronized";
            ToastObj.ShowAsync();
        }

        /// <summary>
        /// Same pattern as the other command methods, but this one awaits the toast.
        /// </summary>
        private async Task ResyncProductAvailability()
        {
            CmdEcon econ = new CmdEcon();
            econ.Command = "econresyncproductavailability";
            econ.Taken = false;
            econ.Id = Guid.NewGuid();
            await Http.PostAsJsonAsync($"api/cmdecons", econ);
            ToastObj.Content = "Resynced product availability";
            await ToastObj.ShowAsync();
        }
        private async Task ResyncAllProductAvailability()
        {
            CmdEcon econ = new CmdEcon();
            econ.Command = "econresyncallproductavailability";
            econ.Taken = false;
            econ.Id = Guid.NewGuid();
            await Http.PostAsJsonAsync($"api/cmdecons", econ);
            ToastObj.Content = "Resynced all products availability";
            ToastObj.ShowAsync();
        }

        private async Task CorrectPhoneNumbers()
        {
            CmdEcon econ = new CmdEcon();
            econ.Command = "correctphonenumbers";
            econ.Taken = false;
            econ.Id = Guid.NewGuid();
            await Http.PostAsJsonAsync($"api/cmdecons", econ);
            ToastObj.Content = "Corrected phone numbers";
            ToastObj.ShowAsync();

        }
        /// <summary>
        /// Switches the view by the menu item's Id; an Id other than the three cases leaves
        /// selectedView unchanged.
        /// </summary>
        private void MenuSelected(MenuEventArgs<MenuItem> args)
        {
            var selectedText = args.Item.Id;
            switch (selectedText)
            {
                case "econ":
                    selectedView = "econ";
                    break;
                case "lookup":
                    selectedView = "lookup";
                    break;
                case "other":
                    selectedView = "other";
                    break;
            }

        }
    }
}
