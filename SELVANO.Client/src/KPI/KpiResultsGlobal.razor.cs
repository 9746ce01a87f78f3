/*
 * Admin/Config page that loads employees, employee-team links and KPI results from the API, then
 * lets dropdowns filter the KPI grid. Employees and teams share one list, split by IsTeam. Each
 * filter handler rebuilds globalUserKpiResults from the unfiltered originalGlobalUserKpiResults
 * snapshot, so a new filter replaces the previous one rather than narrowing it. Every handler then
 * refreshes the grid and re-renders.
 */
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;

namespace SELVANO.Client.Pages.KPI
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/kpi/global")]
    public partial class KpiResultsGlobal
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
        private SfGrid<KpiResult> GridKpiGlobal { get; set; }
        private SfToast ToastObj { get; set; }
        private KpiResult[] globalUserKpiResults { get; set; }
        /// <summary>
        /// Unfiltered results from the first load; filters always start from this array, and
        /// filtering produces new arrays, so it is not altered.
        /// </summary>
        private KpiResult[] originalGlobalUserKpiResults { get; set; }
        private Employee[] employees { get; set; }
        private Employee[] sortedEmployees { get; set; }
        private EmployeeTeam[] employeeTeams { get; set; }
        private IEnumerable<Employee> employeesList { get; set; }
        /// <summary>
        /// Employee records flagged IsTeam, offered as team choices for FilterByTeams.
        /// </summary>
        private IEnumerable<Employee> teamsList { get; set; }
        [Inject] private AppData AppData { get; set; } = default!;
        private String ToastContent { get; set; }
        private string CssClass { get; set; }

        /// <summary>
        /// Dropdown options; FilterByProfile maps them to KpiRuleNavigation.Profile 1, 2 and 3 in
        /// this order, and any other value shows all results.
        /// </summary>
        List<string> profiles { get; set; } = new List<string>() { "Salg", "Salgsledelse", "Konsult" };
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] HttpClient Http { get; set; }
        protected override async Task OnInitializedAsync()
        {
            if (await Http.GetFromJsonAsync<Employee[]>("api/employees") is Employee[] es)
            {
                employees = es;
                employeesList = employees.Where(e => !e.IsTeam).ToList();
                teamsList = employees.Where(e => e.IsTeam).ToList();
            }
            if (await Http.GetFromJsonAsync<EmployeeTeam[]>("api/employeeteams") is EmployeeTeam[] ets)
            {
                employeeTeams = ets;
            }
            // If the KPI call yields null, both result arrays keep their previous value and an
            // error toast is shown.
            if (await Http.GetFromJsonAsync<KpiResult[]>("api/kpiresults") is KpiResult[] kpi)
            {
                globalUserKpiResults = kpi;
                originalGlobalUserKpiResults = globalUserKpiResults;
            }
            else
            {
                ToastObj.Content = "Error";
                CssClass = CssClass = "e-toast-danger";
                await ToastObj.ShowAsync();
            }
            RefreshGrid();
        }
        public void Back()
        {
            navigationManager.NavigateTo("setup");
        }
        /// <summary>
        /// Fetches KPI results again into the displayed array only, leaving the snapshot as is. It
        /// returns void, so OnInitializedAsync carries on without waiting for it.
        /// </summary>
        protected async void RefreshGrid()
        {
            globalUserKpiResults =
                await Http.GetFromJsonAsync<KpiResult[]>("api/kpiresults");
            await GridKpiGlobal.Refresh();
            StateHasChanged();
        }
        private async Task FilterByProfile(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string> args)
        {
            switch (args.Value)
            {
                case "Salg":
                    // Results with no KpiRuleNavigation match no named profile and reappear only
                    // through the default branch.
                    globalUserKpiResults = originalGlobalUserKpiResults.Where(k => k.KpiRuleNavigation != null && k.KpiRuleNavigation.Profile == 1).ToArray();
                    break;
                case "Salgsledelse":
                    globalUserKpiResults = originalGlobalUserKpiResults.Where(k => k.KpiRuleNavigation != null && k.KpiRuleNavigation.Profile == 2).ToArray();
                    break;
                case "Konsult":
                    globalUserKpiResults = originalGlobalUserKpiResults.Where(k => k.KpiRuleNavigation != null && k.KpiRuleNavigation.Profile == 3).ToArray();
                    break;
                default:
                    globalUserKpiResults = originalGlobalUserKpiResults;
                    break;

            }

            // The grid is refreshed, then StateHasChanged re-renders so the newly assigned array
            // is shown.
            await GridKpiGlobal.Refresh();
            StateHasChanged();
        }
        protected async Task FilterByUser(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid, Employee> args)
        {
            // Guid.Empty stands for a cleared selection and restores every result.
            if (args.Value != Guid.Empty)
            {
                globalUserKpiResults = originalGlobalUserKpiResults.Where(k => k.Employee == args.Value).ToArray();
            }
            else
            {
                globalUserKpiResults = originalGlobalUserKpiResults;
            }

            await GridKpiGlobal.Refresh();
            StateHasChanged();
        }
        protected async Task FilterByTeams(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid, Employee> args)
        {
            if (args.Value != Guid.Empty)
            {
                // Collects the employee ids linked to the chosen team. For example, links T→A and
                // T→B give [A, B], so only results for A or B remain. A team with no links gives
                // an empty grid.
                var employeeIdsForTeam = employeeTeams.Where(et => et.Team == args.Value).Select(et => et.Employee).ToList();
                globalUserKpiResults = originalGlobalUserKpiResults.Where(k => employeeIdsForTeam.Contains(k.Employee)).ToArray();
            }
            else
            {
                globalUserKpiResults = originalGlobalUserKpiResults;
            }
            await GridKpiGlobal.Refresh();
            StateHasChanged();
        }
    }

}
