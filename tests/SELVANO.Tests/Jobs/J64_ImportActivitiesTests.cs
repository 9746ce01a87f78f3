/*
 * Imports activities from a generated workbook on the imports page. A valid file becomes
 * activities owned by the signed-in employee, with durations taken from start and finish. A file
 * whose rows fail checks is answered with a message that lists each problem by row, and no
 * activity is stored.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J64_ImportActivitiesTests
    {
        [Fact]
        public async Task J64_ImportActivities_a_spreadsheet_becomes_activities()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("imports");

            ImportSteps.Choose(app, "activities.xlsx", ImportSteps.Xlsx(
                new[] { "Subject", "Start", "Finish", "Location" },
                new[] { "Call Acme", "2026-12-14T09:00:00", "2026-12-14T09:30:00", "Phone" },
                new[] { "Visit Beta", "2026-12-15T13:00:00", "", "Bergen" }));
            // The Import button counts as enabled once its disabled attribute is absent, so
            // GetAttribute returns null.
            app.WaitForAssertion(() => Assert.Null(app.FindAll("button").Single(b => b.TextContent.Trim() == "Import").GetAttribute("disabled")), Wait);
            Click(app, "button", "Import");

            // The store is polled, not the markup. Start 09:00 and finish 09:30 give a duration of
            // 30, and a blank finish gives 0.
            StoreWait.Until(() => Assert.Equal(new[] { "Call Acme 30 Kim Berg", "Visit Beta 0 Kim Berg" },
                server.ReadStore(s => s.Activities.OrderBy(a => a.Subject).Select(a => a.Subject + " " + a.Duration + " " + s.Employees.Single(e => e.ID == a.Owner).FullName).ToArray())));
        }

        [Fact]
        public async Task J64_ImportActivities_wrong_rows_are_answered_and_nothing_is_stored()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("imports");

            // Row 2 has an empty subject and row 3 names a company that is not in the store.
            ImportSteps.Choose(app, "activities.xlsx", ImportSteps.Xlsx(
                new[] { "Subject", "Start", "Company" },
                new[] { "", "2026-12-14T09:00:00", "" },
                new[] { "Lunch", "2026-12-14T12:00:00", "Nowhere Ltd" }));
            app.WaitForAssertion(() => Assert.Null(app.FindAll("button").Single(b => b.TextContent.Trim() == "Import").GetAttribute("disabled")), Wait);
            Click(app, "button", "Import");

            // Row numbers count the header as row 1, so the first data row is row 2; the problems
            // are joined with "; ".
            app.WaitForAssertion(() => Assert.Equal("Import went wrong: row 2: no Subject; row 3: Company 'Nowhere Ltd' is not known",
                app.Find(".e-dlg-container .e-dlg-content").TextContent.Trim()), Wait);
            // Neither row is stored.
            Assert.Empty(server.ReadStore(s => s.Activities.ToArray()));
        }
    }
}
