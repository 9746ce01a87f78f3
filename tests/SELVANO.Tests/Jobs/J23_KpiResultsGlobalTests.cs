/*
 * Checks the global KPI page, which lists every employee's results for a rule. It adds an employee
 * next to Kim, with activities for both. It checks one row each, then filters the page by user
 * until only the added employee's row remains.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Jobs.J22_KpiResultsTests;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J23_KpiResultsGlobalTests
    {
        [Fact]
        public async Task J23_KpiResultsGlobal_shows_every_employees_results_and_filters_by_user()
        {
            using var server = new ServerFixture();
            Guid eva = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = eva, FirstNames = "Eva", LastNames = "Lund", FullName = "Eva Lund", IsVisible = true });
                // A rule with goal 4 over 30 days. The added employee has 3 activities, giving 75,
                // and Kim has 1, giving 25.
                s.KpiRules.Add(Rule("ACTIVITIES", "Activities this month", 4));
                s.Activities.Add(Activity(Kim, 5, 1));
                s.Activities.Add(Activity(eva, 2, 1));
                s.Activities.Add(Activity(eva, 2, 2));
                s.Activities.Add(Activity(eva, 3, 3));
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("kpi/global");

            app.WaitForAssertion(() => Assert.Equal(new[] { "Eva Lund 3 75", "Kim Berg 1 25" }, Rows(app)), Wait);
            // The page reads the results a second time as it opens, over any filter picked before that read is in:
            // the user picks again (another user, then Eva) until Eva's row stays alone.
            StoreWait.Until(() =>
            {
                Change(app, "input[role='combobox']", "Kim Berg", 1);
                Change(app, "input[role='combobox']", "Eva Lund", 1);
                Assert.Equal(new[] { "Eva Lund 3 75" }, Rows(app));
            });
        }

        /// <summary>
        /// Reads the grid rows that have at least six cells. Cell 0 is the name, cell 3 the result
        /// and cell 5 the score. Numbers are parsed in the current culture and written with no
        /// decimals, so "3.00" becomes 3.
        /// </summary>
        private static string[] Rows(IRenderedComponent<App> app)
        {
            return app.FindAll("#GridKpiGlobal tbody tr")
                .Select(tr => tr.QuerySelectorAll("td").Select(td => td.TextContent.Trim()).ToArray())
                .Where(cells => cells.Length >= 6)
                .Select(cells => $"{cells[0]} {decimal.Parse(cells[3], System.Globalization.CultureInfo.CurrentCulture):0} {decimal.Parse(cells[5], System.Globalization.CultureInfo.CurrentCulture):0}")
                .OrderBy(r => r).ToArray();
        }
    }
}
