/*
 * Tests the reports feature. One page test picks a company report with a country filter and opens
 * a result. An API test checks that the report list follows the user's roles and that a command
 * restores catalogue reports. A third test sends report parameters as query strings to OData
 * endpoints and checks which rows survive. Results come from the JSON "value" array and are sorted
 * by name, so the endpoints' own order does not matter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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
    public class J21_ReportTests
    {
        [Fact]
        public async Task J21_Reports_a_company_report_with_a_country_shows_its_companies_and_opens_one()
        {
            using var server = new ServerFixture();
            Guid bjork = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme", Country = "DK" });
                s.Companies.Add(new Company { ID = bjork, Name = "Björk AB", Country = "SE" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("reportselect");

            ClickCell(app, "#Grid", "Companies");
            // Companies are filtered by their "SE" country code when "Sweden" is picked by name.
            Change(app, "#country", "Sweden");
            Click(app, ".btn-success");

            app.WaitForAssertion(() => Assert.Contains("Björk AB", app.Find("#ReportCOMP01").TextContent), Wait);
            // The company with country "DK" must be filtered out.
            Assert.DoesNotContain("Acme", app.Find("#ReportCOMP01").TextContent);
            ClickCell(app, "#ReportCOMP01", "Björk AB");
            app.WaitForAssertion(() => Assert.EndsWith("company/view/" + bjork, client.Services.GetRequiredService<NavigationManager>().Uri), Wait);
        }

        [Fact]
        public async Task J21_Reports_are_those_one_of_the_users_roles_is_named_in_and_new_ones_come_from_the_catalogue()
        {
            // Signs in as the user added below rather than the default user, through the
            // SignIn:UserName setting.
            using var server = new ServerFixture().With("SignIn:UserName", "eva@example.com");
            server.ChangeStore(s =>
            {
                s.AspNetUsers.Add(new AspNetUser { Id = "u2", UserName = "eva@example.com", Email = "eva@example.com" });
                s.AspNetUserRoles.Add(new AspNetUserRole { UserId = "u2", RoleId = "15" });
                // That user holds only role "15". ACT01 is removed from the store so that the
                // command below has to bring it back.
                s.Reports.Remove(s.Reports.Find("ACT01"));
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            var reports = await api.GetFromJsonAsync<Report[]>("api/reports");
            // Only COMP02 is listed for this user's role.
            Assert.Equal(new[] { "COMP02" }, reports.Select(r => r.ID));

            // The "getnewreports" command adds the catalogue reports that are missing from the
            // store, so ACT01 is stored again.
            await api.PostAsJsonAsync("api/commands", new Command { CommandId = "getnewreports" });
            Assert.NotNull(server.ReadStore(s => s.Reports.Find("ACT01")));
        }

        [Fact]
        public async Task J21_Report_parameters_become_the_filters_of_the_report_sets()
        {
            using var server = new ServerFixture();
            DateTime day = new DateTime(2026, 3, 10, 9, 0, 0, DateTimeKind.Utc);
            Guid other = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Kim's open call", Type = 2, Owner = Kim, Start = day, Finish = day.AddHours(1) });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Kim's done call", Type = 2, Owner = Kim, Start = day, Finish = day.AddHours(1), Completed = true });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Kim's meeting", Type = 5, Owner = Kim, Start = day, Finish = day.AddHours(1) });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Kim's later call", Type = 2, Owner = Kim, Start = day.AddDays(5), Finish = day.AddDays(5) });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Other's call", Type = 2, Owner = other, Start = day, Finish = day.AddHours(1) });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Won", KAM = Kim, Closed = true, CloseDate = day });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Open", KAM = Kim, CloseDate = day });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Lost", KAM = Kim, Closed = true, Lost = true, CloseDate = day });
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            // The day parameters are yyyyMMdd strings matching `day`, and ParamType is "2;", a
            // semicolon-separated list of types. Only the call on that day is kept. The done call,
            // the meeting, the call five days later and the other owner's call are all left out.
            Assert.Equal(new[] { "Kim's open call" }, await Names(api, $"odata/odreportactivities?ParamKAM={Kim}&ParamStart=20260310&ParamEnd=20260310&ParamCompleted=true&ParamType=2%3B&Report=ACT01", "Subject"));
            // There is no ParamStart and no ParamType here. The meeting is therefore kept next to
            // the open call, while the later call still ends after ParamEnd.
            Assert.Equal(new[] { "Kim's meeting", "Kim's open call" }, await Names(api, $"odata/odreportactivities?ParamKAM={Kim}&ParamEnd=20260310&ParamCompleted=true&Report=ACT01", "Subject"));
            // ParamOpen=true keeps only opportunities that are neither closed nor lost.
            Assert.Equal(new[] { "Open" }, await Names(api, $"odata/odreportopportunities?ParamKAM={Kim}&ParamOpen=true&Report=OPP01", "Name"));
        }

        /// <summary>
        /// Reads the given field of every row in the OData "value" array and sorts the names
        /// ordinally with the default comparer.
        /// </summary>
        private static async Task<string[]> Names(HttpClient api, string url, string field)
        {
            JsonElement answer = await api.GetFromJsonAsync<JsonElement>(url);
            return answer.GetProperty("value").EnumerateArray().Select(r => r.GetProperty(field).GetString()).OrderBy(n => n).ToArray();
        }
    }
}
