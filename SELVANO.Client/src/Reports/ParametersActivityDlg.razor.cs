/*
 * Code-behind for a report-parameter dialog. A caller opens it with ShowDlg and a report, and the
 * dialog's markup binds the user's choices to the Param properties. ShowReport copies those
 * choices into the shared AppData service and then navigates to the activity report page. Cancel
 * only hides the dialog.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;

namespace SELVANO.Client.Pages.Reports
{
    public partial class ParametersActivityDlg : ComponentBase
    {
        [Inject] private IStringLocalizer<Resources.GlobalRes> Loc { get; set; } = default!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] AppData appData { get; set; } = default!;
        [Inject] HttpClient Http { get; set; } = default!;

        private bool IsInitialRender { get; set; }
        private bool IsVisible { get; set; }
        private Report Report { get; set; } = new Report();

        public Guid? ParamKAM { get; set; }
        public string? ParamInfoText;
        public DateTime? ParamStart { get; set; }
        public DateTime? ParamEnd { get; set; }
        public bool? ParamCompleted { get; set; }
        public string? ParamTypeList { get; set; }
        public string[]? ParamTypesArray { get; set; }
        SfListBox<string[], AppData.ActivityTypeData>? ListBoxTypes { get; set; }

        /// <summary>
        /// Stores the report whose names GetTitle uses, then shows the dialog and re-renders
        /// explicitly, since the call may come from another component.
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
            IsVisible = false;   // Forces close of dialog
            StateHasChanged();

            appData.currentReport = Report;
            appData.reportActivityParamInfoText = ParamInfoText;
            appData.reportActivityParamKAM = ParamKAM;
            appData.reportActivityParamCompleted = ParamCompleted;
            appData.reportActivityParamStart = ParamStart;
            appData.reportActivityParamEnd = ParamEnd;
            // Joins the selected types with a trailing semicolon after each, so {"A","B"} becomes
            // "A;B;".
            ParamTypeList = "";
            if (ParamTypesArray != null)
            {
                foreach (string type in ParamTypesArray)
                {
                    ParamTypeList += type + ";";
                }
            }
            // When every activity type is selected, the list is cleared, so the stored value is
            // empty both for no selection and for all types.
            if (ParamTypesArray != null && ParamTypesArray.Count() == appData.activityTypeData.Count)
            {
                ParamTypeList = "";
            }
            appData.reportActivityParamTypeList = ParamTypeList;

            // The URL carries no parameters, so all AppData fields must be set before this call.
            navigationManager.NavigateTo("report/activity", false, false);
        }

        private string GetTitle()
        {
            string title = Loc["ParametersForReport"] + ": ";

            // A UI culture such as "da" or "da-DK" gets Name_da; every other culture gets Name_us.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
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
            IsVisible = false;   // Forces close of dialog
            StateHasChanged();
        }
    }
}
