/*
 * Runs a parameter dialog for a contact report. ShowDlg stores the chosen report, shows the dialog
 * and loads the shared relation and country caches on first use. ShowReport copies the bound
 * parameters into shared appData and navigates to the contact report page. Cancel only hides the
 * dialog. GetTitle picks the Danish or US report name by UI culture.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Reports
{
    public partial class ParametersContactDlg
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }


        bool                    IsInitialRender { get; set; }
        bool                    IsVisible       { get; set; }
        Report                  Report          { get; set; } = new Report();

        public Guid?            ParamRelation   { get; set; }
        public string?          ParamInfoText   { get; set; }
        public Guid?            ParamKAM        { get; set; }
        public DateTime?        ParamStart      { get; set; }


        public async Task ShowDlg(Report reportParam)
        {
            Report              = reportParam;
            IsVisible           = true;

            // The list is fetched only while the cache is null, so later dialogs reuse it. A null
            // response leaves it null, and it is fetched again next time.
            if (appData.RelationsCache == null)
            {
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");
            }

            if (appData.CountryCache == null)
            {
                appData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/Countries");
            }
            
            IsInitialRender       = true;

            // Re-renders after the awaited loads so the visible dialog shows.
            StateHasChanged();
        }

        private void ShowReport()
        {
            IsVisible = false;
            StateHasChanged();

            // The parameters go into appData because the "report/contact" URL carries none of
            // them.
            appData.currentReport                  = Report;
            appData.reportContactParamRelation     = ParamRelation;
            appData.reportContactParamInfoText     = ParamInfoText;
            appData.reportContactParamKAM          = ParamKAM;
            appData.reportContactParamStart        = ParamStart; 

            navigationManager.NavigateTo($"report/contact");

        }

        string GetTitle()
        {
            string title = $"{Loc["ParametersForReport"]}: ";

            // For example, "da-DK" lowercases to "da-dk" and gets Name_da, while "en-US" gets
            // Name_us.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
                title += $"{Report.Name_da}";
            else
                title += $"{Report.Name_us}";

            return title;
        }

        private void Cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
