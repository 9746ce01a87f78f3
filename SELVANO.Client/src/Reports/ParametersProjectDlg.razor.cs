/*
 * Drives a modal parameter dialog for a project report. A caller opens it with ShowDlg and passes
 * the report, and the markup then edits the public parameter properties. ShowReport hides the
 * dialog, stores the report and the info text, KAM, open and start values in the shared AppData
 * service, and navigates to the project report page, which reads them from there. Cancel only
 * hides it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Globalization;
using System.Net.Http;

using SELVANO.Shared.Models;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Reports
{
    public partial class ParametersProjectDlg : ComponentBase
    {
        [Inject] private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject] IJSRuntime JSRuntime { get; set; }

        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }


        private bool IsInitialRender { get; set; }
        private Report Report { get; set; } = new Report();
        private bool IsVisible { get; set; }

        public Guid? ParamRelation { get; set; } = null;
        public string ParamInfoText { get; set; } = null;
        public Guid? ParamKAM { get; set; } = null;
        public bool? ParamOpen { get; set; } = null;
        public DateTime? ParamStart { get; set; } = null;


        /// <summary>
        /// Replaces the current report and calls StateHasChanged so the dialog shows at once, even
        /// when called from outside the normal render cycle.
        /// </summary>
        public void ShowDlg(Report reportParam)
        {
            Report = reportParam;

            IsVisible = true;
            IsInitialRender = true;
            StateHasChanged();
        }

        private void ShowReport()
        {
            IsVisible = false;
            StateHasChanged();

            // Values travel through AppData rather than the URL, and forceLoad false keeps
            // navigation inside the app, so this in-memory state survives the page change.
            appData.currentReport = Report;

            appData.reportProjectParamInfoText = ParamInfoText;
            appData.reportProjectParamKAM = ParamKAM;
            appData.reportProjectParamOpen = ParamOpen;
            appData.reportProjectParamStart = ParamStart;

            navigationManager.NavigateTo("report/project", forceLoad: false);
        }

        private string GetTitle()
        {
            string title = Loc["ParametersForReport"] + ": ";

            // A UI culture such as "da-DK" picks Name_da, while "en-US" or any other culture falls
            // back to Name_us.
            if (CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
                title += Report.Name_da; 
            else
                title += Report.Name_us;

            return title;
        }

        private void Cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
