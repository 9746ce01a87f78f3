/*
 * Collects filter values for a company report in a dialog and passes them to the report page
 * through the shared AppData service. ShowDlg must be called first: it stores the chosen report,
 * shows the dialog and fills the relation and country caches on first use. ShowReport hides the
 * dialog, copies the report and each parameter into AppData, then navigates to report/company.
 * Cancel only hides the dialog.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Popups;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components.Forms;
using SELVANO.Shared;
using SELVANO.Shared.Models;
using System.Globalization;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using System.Net.Http;

namespace SELVANO.Client.Pages.Reports
{
    public partial class ParametersCompanyDlg
    {
        [Inject] private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }

        private Report Report { get; set; } = new Report();
        private bool IsInitialRender { get; set; }
        private bool IsVisible { get; set; }

        public Guid? ParamRelation { get; set; }
        public string ParamInfoText { get; set; }
        public Guid? ParamKAM { get; set; }
        public string ParamCountry { get; set; }
        public DateTime? ParamStart { get; set; }

        public async Task ShowDlg(Report reportParam)
        {
            Report = reportParam;
            IsVisible = true;

            // The caches live on the injected AppData, so each list is fetched once and reused on
            // later openings. A failed request throws out of ShowDlg before IsInitialRender is
            // set.
            if (appData.RelationsCache == null)
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");

            if (appData.CountryCache == null)
                appData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/Countries");

            IsInitialRender = true;
            // Calling a public method on a component does not trigger a render by itself, so the
            // render is requested here.
            StateHasChanged();
        }

        private void ShowReport()
        {
            IsVisible = false;
            StateHasChanged();

            // The values are written before NavigateTo so they are already in place when
            // report/company loads.
            appData.currentReport = Report;

            appData.reportCompanyParamRelation = ParamRelation;
            appData.reportCompanyParamInfoText = ParamInfoText;
            appData.reportCompanyParamKAM = ParamKAM;
            appData.reportCompanyParamCountry = ParamCountry;
            appData.reportCompanyParamStart = ParamStart;

            navigationManager.NavigateTo(@"report/company", false, false);
        }

        private String GetTitle()
        {
            String title = Loc["ParametersForReport"] + ": ";
            // For example, a UI culture of "da-DK" gives Name_da, while "en-US" or any other
            // culture gives Name_us.
            if (CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
            {
                title += Report.Name_da;
            }
            else
            {
                title += Report.Name_us;
            }
            return title;
        }

        private void Cancel()
        {
            // AppData is left untouched, and the Param values are not reset, so they are still set
            // when the dialog is shown again.
            IsVisible = false;
            StateHasChanged();
        }

    }
}
