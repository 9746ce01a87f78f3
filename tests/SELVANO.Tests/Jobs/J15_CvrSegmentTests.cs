/*
 * Covers company segments. On the segment page a segment is built by zip range while its count and
 * sample grid update, a missing name is refused, and a refused update keeps the edits. Through the
 * API, the count route and the OData sample route must filter alike, and a segment import makes
 * only missing companies and stops while another segment runs. The theory's filters put && between
 * pairs for the count route. The OData call turns them into & and renames the employee-group keys.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.CampaignSteps;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J15_CvrSegmentTests
    {
        [Fact]
        public async Task J15_CvrSegments_make_a_segment_by_zip_range_see_its_count_and_save_it()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("cvrsegment/browse");

            Click(app, "#addsegment");
            Change(app, "#name", "Aarhus");
            Change(app, "input[placeholder='ZipFrom']", "8000");
            // Entering only the lower bound already narrows the count, which the markup prints as
            // "SegmentCount = n.".
            app.WaitForAssertion(() => Assert.Contains("SegmentCount = 1.", app.Markup), Wait);
            Change(app, "input[placeholder='ZipTo']", "8999");
            app.WaitForAssertion(() => Assert.Contains("SegmentCount = 2.", app.Markup), Wait);
            // The sample grid shows the same two companies the count reports.
            app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("#GridCVRSamples tbody tr").Count), Wait);
            // The form is submitted directly, and the save then leads back to the segment list.
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            app.WaitForAssertion(() => Assert.Contains("Aarhus", app.Find("#GridCVRSegments").TextContent), Wait);
            CVRSegment saved = server.ReadStore(s => s.CVRSegments.Single());
            Assert.Equal(("8000", "8999"), (saved.Zip1From, saved.Zip1To));
        }

        [Fact]
        public async Task J15_CvrSegments_form_refuses_a_segment_without_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("cvrsegment/edit/new");

            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            // An empty name stops the submit on the page, so no segment is stored.
            app.WaitForAssertion(() => Assert.Contains("The Name field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.CVRSegments.ToArray()));
        }

        [Fact]
        public async Task J15_CvrSegments_a_refused_update_keeps_the_edits_on_the_page_and_says_so()
        {
            using var server = new ServerFixture();
            var aarhus = new CVRSegment { ID = Guid.NewGuid(), Name = "Aarhus", Zip1From = "8000", Zip1To = "8999" };
            server.ChangeStore(s => s.CVRSegments.Add(aarhus));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("cvrsegment/edit/" + aarhus.ID);
            app.WaitForAssertion(() => Assert.Equal("Aarhus", app.Find("#name").GetAttribute("value")), Wait);

            // Removed meanwhile, so the server refuses the update.
            server.ChangeStore(s => s.CVRSegments.Remove(s.CVRSegments.Find(aarhus.ID)));
            Change(app, "#name", "Aarhus C");
            // Not awaited, because the refusal comes back as the alert dialog checked below.
            Click(app, "button[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("SomethingHappendedTryAgain", app.Find("#alert-dialog").TextContent), Wait);
            // The typed name is still in the field, so the failed save did not reload the segment.
            Assert.Equal("Aarhus C", app.Find("#name").GetAttribute("value"));
        }

        /// <summary>
        /// Each case must give the same total on both routes. For example, zips 8000 to 8999 plus
        /// 1000 to 1999 match 8000, 8200 and 1165, giving 3.
        /// </summary>
        [Theory]
        // The register stand-in's six companies: zips 8000, 5000, 2900, 8200, 9000, 1165; no phone at 2900; Byens
        // Café without an employee figure; updated before 2026 at 5000 and 8200.
        [InlineData("", 6)]
        [InlineData("HasPhoneOnly=True", 5)]
        [InlineData("Zip1From=8000&&Zip1To=8999&&Zip2From=1000&&Zip2To=1999", 3)]
        [InlineData("Trade1From=620100&&Trade1To=631100", 2)]
        [InlineData("EmployeeCountGroup1=10_19&&EmployeeCountGroup2=-1", 2)]
        [InlineData("UpdateDateFrom=20260101", 4)]
        [InlineData("HasPhoneOnly=True&&Trade1From=430000&&Trade1To=439999", 0)]
        public async Task J15_CvrSegments_count_and_sample_filter_alike(string filter, int count)
        {
            using var server = new ServerFixture();
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            // The count route takes the filter as it stands, with && between pairs.
            var counted = await api.GetFromJsonAsync<CVRGetSegmentCountResult[]>("api/cvrgetsegmentcountresults?" + filter);
            // $count=true makes the OData reply carry @odata.count, the number of matching rows
            // regardless of paging. The filter is rewritten to single & and the EmployeeCountGroup
            // keys to NoOfEmployees.
            var sample = await api.GetFromJsonAsync<System.Text.Json.JsonElement>("odata/odcvrgetsegmentresults?$count=true&" + filter.Replace("&&", "&").Replace("EmployeeCountGroup", "NoOfEmployees"));

            // The count route replies with an array, and its first element holds the total.
            Assert.Equal(count, counted[0].SegmentCount);
            Assert.Equal(count, sample.GetProperty("@odata.count").GetInt32());
        }

        [Fact]
        public async Task J15_CvrSegments_import_makes_the_companies_not_there_yet_and_refuses_while_another_runs()
        {
            using var server = new ServerFixture();
            Guid aarhus = Guid.NewGuid(), running = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.CVRSegments.Add(new CVRSegment { ID = aarhus, Name = "Aarhus", Zip1From = "8000", Zip1To = "8999" });
                s.CVRSegments.Add(new CVRSegment { ID = running, Name = "Odense", Zip1From = "5000", Zip1To = "5999", Running = true });
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            // While another segment is flagged Running, the import replies "anotherrunning" and
            // makes no company.
            Assert.Equal("anotherrunning", await CommandAsync(api, "importsegmentfromcvr", "", aarhus.ToString().ToUpper()));
            Assert.Empty(server.ReadStore(s => s.Companies.ToArray()));

            server.ChangeStore(s => s.CVRSegments.Find(running).Running = false);
            // The first run makes the two companies in 8000 to 8999. The second finds them stored
            // and makes none, so the reply is the number made.
            Assert.Equal("2", await CommandAsync(api, "importsegmentfromcvr", "", aarhus.ToString().ToUpper()));
            Assert.Equal("0", await CommandAsync(api, "importsegmentfromcvr", "", aarhus.ToString().ToUpper()));
            Assert.Equal(new[] { "Grøn Energi Rådgivning ApS", "Nordlys Software ApS" }, server.ReadStore(s => s.Companies.Select(c => c.Name).OrderBy(n => n).ToArray()));
            // The import also makes contacts for the people of the companies it made.
            Assert.Equal(3, server.ReadStore(s => s.Contacts.Count()));
            // A run that goes through stamps the segment's LastRun.
            Assert.NotNull(server.ReadStore(s => s.CVRSegments.Find(aarhus).LastRun));
        }
    }
}
