/*
 * Covers the dashboard in three ways. A page test renders the dashboard for Kim's seeded data. It
 * then uses the editor to move, widen and hide panels, checks the saved JSON layout, and finally
 * resets the layout. Two API tests call the dashboard endpoints directly: one for the opportunity
 * funnel bands and one for the daily activity counts. Those two fix the grouping rules with worked
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J20_DashboardTests
    {
        [Fact]
        public async Task J20_Dashboard_shows_the_employees_figures_and_the_editor_saves_and_resets_the_layout()
        {
            using var server = new ServerFixture();
            Guid acme = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.Add(new Company { ID = acme, Name = "Acme" });
                // A type 5 activity from 9 to 10 today. It should appear in the #MDAY0 panel, and
                // its company in #COMPACT10.
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Visit Acme", Type = 5, Owner = Kim, Company = acme, Start = DateTime.UtcNow.Date.AddHours(9), Finish = DateTime.UtcNow.Date.AddHours(10) });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Big deal", KAM = Kim, EstimatedValue = 50000, Weight = 0.5m, CloseDate = DateTime.UtcNow.AddMonths(1) });
            });
            await using ClientContext client = await SignInAsync(server);

            IRenderedComponent<App> app = client.OpenPage("dashboard/dashboardview");
            // All three panels are checked inside one wait, because each panel fills in on its
            // own.
            app.WaitForAssertion(() =>
            {
                Assert.Contains("Visit Acme", app.Find("#MDAY0").TextContent);
                Assert.Contains("Acme", app.Find("#COMPACT10").TextContent);
                Assert.Contains("Big deal", app.Find("#TOPFCAST").TextContent);
            }, Wait);

            GoTo(client, app, "dashboard/dashboardeditor");
            // Clicking the left arrow and then the wider button of the SPEED panel leads to the
            // position checked below: column 7, width 5.
            Click(app, "#SPEED .e-panel-left");
            Click(app, "#SPEED .e-panel-wider");
            Change(app, "#FUNNEL input[type='checkbox']", false);
            Click(app, ".btn-outline-secondary", "Save");
            app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(".e-dlg-container")), Wait);
            // The saved layout is the PanelsList JSON of Kim's Dashboards row. It is a list of
            // panel objects with id, column, sizeX and enabled.
            var saved = server.ReadStore(s => JsonSerializer.Deserialize<List<JsonElement>>(s.Dashboards.Single(d => d.Employee == Kim).PanelsList));
            JsonElement speed = saved.Single(p => p.GetProperty("id").GetString() == "SPEED");
            Assert.Equal((7, 5), (speed.GetProperty("column").GetInt32(), speed.GetProperty("sizeX").GetInt32()));
            Assert.False(saved.Single(p => p.GetProperty("id").GetString() == "FUNNEL").GetProperty("enabled").GetBoolean());
            Click(app, ".e-dlg-container .btn-primary");
            // After the save dialog is confirmed, the disabled FUNNEL panel is no longer rendered.
            app.WaitForAssertion(() => Assert.Empty(app.FindAll("#FUNNEL")), Wait);

            GoTo(client, app, "dashboard/dashboardeditor");
            // Reset, once confirmed, deletes Kim's dashboard row. It does not store a default
            // layout, so the Dashboards set ends up empty.
            Click(app, ".btn-outline-secondary", "Reset");
            Click(app, ".e-dlg-container .btn-primary");
            app.WaitForAssertion(() => Assert.Empty(server.ReadStore(s => s.Dashboards.ToArray())), Wait);
        }

        /// <summary>
        /// Navigates inside the renderer's dispatcher. The task from InvokeAsync is not awaited.
        /// </summary>
        private static void GoTo(ClientContext client, IRenderedComponent<App> app, string route)
        {
            app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo(route));
        }

        [Fact]
        public async Task J20_Funnel_bands_are_20_percent_weight_steps_of_the_open_opportunities()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                // Each tuple is a weight, an estimated value and whether the opportunity is
                // closed. The closed opportunity with value 999 must not be counted.
                foreach (var (weight, value, closed) in new[] { (0.1m, 100m, false), (0.19m, 50m, false), (0.2m, 200m, false), (0.85m, 400m, false), (1m, 800m, false), (0.5m, 999m, true) })
                {
                    s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "O", KAM = Kim, Weight = weight, EstimatedValue = value, Closed = closed });
                }
                // An opportunity owned by another KAM, which must not be counted either.
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Other's", KAM = Guid.NewGuid(), Weight = 0.5m, EstimatedValue = 7 });
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            var bands = await api.GetFromJsonAsync<List<JsonElement>>("api/Dashboards/GetFunnelData/" + Kim);

            // Bands are 20% weight steps. Weights 0.1 and 0.19 fall in band 1, so 100+50=150.
            // Weight 0.2 starts band 2, giving 200. Weights 0.85 and 1.0 both land in band 5,
            // giving 400+800=1200. Bands 3 and 4 have no open opportunity and are left out. The
            // bands come back in ascending order.
            Assert.Equal(new[] { "1:150", "2:200", "5:1200" }, bands.Select(b => b.GetProperty("Pentile").GetInt32() + ":" + b.GetProperty("EstimatedValue").GetDouble()));
        }

        [Fact]
        public async Task J20_Activity_levels_count_meetings_calls_and_mails_per_day_of_the_last_37()
        {
            using var server = new ServerFixture();
            DateTime today = DateTime.UtcNow.Date;
            server.ChangeStore(s =>
            {
                // Each tuple is an activity type, a day offset from today and an owner. Type 5
                // counts as a meeting, type 2 as a phone call and type 3 as a mail. Type 1 is
                // counted in none of these.
                foreach (var (type, day, owner) in new[] { (5, 0, Kim), (5, 0, Kim), (2, 0, Kim), (3, -1, Kim), (1, -1, Kim), (2, -36, Kim), (2, -37, Kim), (5, 0, Guid.NewGuid()) })
                {
                    s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "A", Type = type, Owner = owner, Start = today.AddDays(day).AddHours(10), Finish = today.AddDays(day).AddHours(11) });
                }
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            var levels = await api.GetFromJsonAsync<List<DashActivityLevel>>("api/Dashboards/GetActivityLevels/{" + Kim + "}");

            // Today has two meetings and one call. Day -1 has one mail; its type 1 activity adds
            // nothing. Day -36 keeps its call, while day -37 falls outside the 37 days that
            // include today. The other owner's meeting is ignored.
            Assert.Equal(new[] { (-36, 0, 1, 0), (-1, 0, 0, 1), (0, 2, 1, 0) },
                levels.Select(l => ((l.Day.Date - today).Days, l.CountMeeting ?? 0, l.CountPhoneCall ?? 0, l.CountMail ?? 0)));
        }
    }
}
