/*
 * Shows a Blazor dialog that collects filter values for the opportunity report and passes them to
 * the report page. A caller opens it with ShowDlg, passing in the report. The public Param
 * properties hold the user's input until ShowReport copies them, together with the report, into
 * the shared AppData service and navigates to the report route. Cancel only hides the dialog.
 */
namespace SELVANO.Client.Pages.Reports
{
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services;
    using SELVANO.Shared.Models;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using System;
    using System.Net.Http;
    using System.Net.Http.Json;

    public partial class ParametersOpportunityDlg : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }

        private Report Report { get; set; } = new Report();
        private bool IsInitialRender { get; set; }
        private bool IsVisible { get; set; }

        public string ParamInfoText { get; set; }
        public Guid? ParamKAM { get; set; }
        public bool? ParamOpen { get; set; }
        public bool? ParamWon { get; set; }
        public DateTime? ParamStart { get; set; } = null;
        public DateTime? ParamEnd { get; set; } = null;

        /// <summary>
        /// Each opening replaces the stored report and sets IsInitialRender back to true.
        /// StateHasChanged queues a re-render so the markup picks up the new visibility.
        /// </summary>
        public void ShowDlg(Report reportParam)
        {
            Report           = reportParam;
            IsVisible        = true;
            IsInitialRender  = true;
            StateHasChanged();
        }

        private void ShowReport()
        {
            IsVisible = false;
            StateHasChanged();
            // The values travel through AppData rather than the URL. The two false arguments to
            // NavigateTo mean no forced full page load and no replacement of the history entry.
            appData.currentReport = Report;
            appData.reportOpportunityParamInfoText = ParamInfoText;
            appData.reportOpportunityParamKAM = ParamKAM;
            appData.reportOpportunityParamOpen = ParamOpen;
            appData.reportOpportunityParamWon = ParamWon;
            appData.reportOpportunityParamStart = ParamStart;
            appData.reportOpportunityParamEnd = ParamEnd;
            navigationManager.NavigateTo("report/opportunity", false, false);
        }

        private string GetTitle()
        {
            string s = Loc["ParametersForReport"] + ": ";
            // A culture name such as "da-DK" selects Name_da. Any other culture falls back to
            // Name_us.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
                s += Report.Name_da;
            else
                s += Report.Name_us;
            return s;
        }

        private void Cancel()
        {
            // AppData is left untouched, so any parameters stored by an earlier ShowReport remain
            // in place.
            IsVisible = false;
            StateHasChanged();
        }
    }
}
