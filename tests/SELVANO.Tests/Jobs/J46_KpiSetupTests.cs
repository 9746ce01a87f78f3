/*
 * Tests the KPI setup page. It first saves the add form with no template and expects a validation
 * message. In the same dialog, it then picks a template and enters a goal and a day count, saves,
 * and checks the grid text and the stored rule.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J46_KpiSetupTests
    {
        [Fact]
        public async Task J46_KpiSetup_a_kpi_needs_a_template_and_is_added_from_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("KPISetup");

            // The refused save leaves the dialog open, and the next steps fill in that same
            // dialog.
            await SaveEmptyAsync(app, ".e-toolbar-item[title='Add KPI']", "The Template field is required.");

            // Opens the template combobox in the still-open dialog.
            Click(app, ".e-dialog button[role='combobox']");
            // The templates come by name: ACTIVITIES, CALLS, MEETINGS, ...
            Click(app, ".e-dialog li.e-list-item:nth-child(3)");
            // The first numeric box takes the goal of 6, and the second takes 30 days.
            Change(app, ".e-dialog .e-numerictextbox", "6", 0);
            Change(app, ".e-dialog .e-numerictextbox", "30", 1);
            await ClickAndWaitAsync(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("Meetings in the period", app.Find(".sf-grid").TextContent), Wait);
            // The goal is formatted with no decimals, so 6 prints as "6". The rule keeps the
            // template's name and points to a template whose category is "kpi".
            Assert.Equal(new[] { "MEETINGS 6 30 kpi" }, server.ReadStore(s => s.KpiRules.Select(r => $"{r.Name} {r.Goal:0} {r.NumDays} {r.TemplateNavigation.Category}").ToArray()));
        }
    }
}
