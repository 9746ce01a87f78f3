/*
 * Backs the report selection page, open to users in the User role. On initialisation it loads the
 * report list from api/reports and fills the shared AppData country and relation caches if they
 * are still null. A row click opens the parameters dialog that matches the report's Category_us,
 * while the Edit command column opens the report editor by ID instead. GetNewReports posts a
 * server command and then reloads the list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Kanban;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;


namespace SELVANO.Client.Pages.Reports
{
    [Authorize(Roles = "User")]
    [Route("/reportselect")]
    public partial class ReportSelect
    {
        private SfGrid<Report> Grid;
        private ParametersCompanyDlg parametersCompanyDlg;
        private ParametersContactDlg parametersContactDlg;
        private ParametersProjectDlg parametersProjectDlg;
        private ParametersOpportunityDlg parametersOpportunityDlg;
        private ParametersActivityDlg parametersActivityDlg;
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }

        private Report[] reports;
        private ReportEditDlg reportEditDlg;

        public async Task RecordClickHandler(RecordClickEventArgs<Report> args)
        {
            // A click on the Edit column is handled in OnCommandClicked below
            if (args.Column.HeaderText == Loc["Edit"])
                return;
            // Category_us is compared against five fixed English names, so at most one branch
            // matches, and a category matching none of them opens no dialog.
            if (args.RowData.Category_us == "Company")
                await parametersCompanyDlg.ShowDlg(args.RowData);
            if (args.RowData.Category_us == "Contact")
                await parametersContactDlg.ShowDlg(args.RowData);
            if (args.RowData.Category_us == "Project")
                parametersProjectDlg.ShowDlg(args.RowData);
            if (args.RowData.Category_us == "Opportunity")
                parametersOpportunityDlg.ShowDlg(args.RowData);
            if (args.RowData.Category_us == "Activity")
                parametersActivityDlg.ShowDlg(args.RowData);
        }

        public void RowBound(RowDataBoundEventArgs<Report> args)
        {
            // A row gets the favorite style only when Favorite is exactly true; any other value
            // leaves it unstyled.
            if (args.Data.Favorite == true)
                args.Row.AddClass(new string[] { "report-favorite" });
        }

        public async Task OnCommandClicked(CommandClickEventArgs<Report> args)
        {
            // The editor receives only the report ID, not the row object.
            await reportEditDlg.ShowEditor(args.RowData.ID);
        }

        protected bool GetRolesVisibility(AuthenticationState context)
        {
            // Checks for a claim whose type is the literal "Role" and whose value is "Admin"; any
            // user without that exact claim gets false.
            if (context.User.HasClaim("Role", "Admin"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replaces the reports array with a fresh copy fetched from the server.
        /// </summary>
        protected async Task Refresh() =>
            reports = await Http.GetFromJsonAsync<Report[]>("api/reports");

        protected async Task GetNewReports()
        {
            var command = new Command();
            command.CommandId = "getnewreports";
            // The list is fetched again only after the command POST completes, so it reflects the
            // state after the command has run.
            await Http.PostAsJsonAsync("api/commands", command);
            reports = await Http.GetFromJsonAsync<Report[]>("api/reports");
        }

        protected override async Task OnInitializedAsync()
        {
            reports = await Http.GetFromJsonAsync<Report[]>("api/reports");
            // Each cache is fetched only while it is null, so it is loaded once per AppData
            // instance and reused afterwards.
            if (appData.CountryCache == null)
                appData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/countries");
            if (appData.RelationsCache == null)
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/relations");
        }
    }
}
