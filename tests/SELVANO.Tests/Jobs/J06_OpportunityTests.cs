/*
 * Covers opportunities and their lines through the UI and the HTTP API, against a ServerFixture
 * store. One test creates an opportunity in the editor and checks its number, its defaults and the
 * page it lands on. Others post, delete and reorder lines and check the recomputed totals, ranks
 * and order, and the counters formatted by the getnextsequence command. The last test opens an
 * opportunity view straight from its address and checks that its stage list is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Client.Pages.Editors.OpportunityViews;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Syncfusion.Blazor.DropDowns;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J06_OpportunityTests
    {
        [Fact]
        public async Task J06_Opportunities_create_gets_the_next_number_and_opens_its_view()
        {
            using var server = new ServerFixture();
            server.AddStages();
            server.AddPricelist();
            server.ChangeStore(s =>
            {
                SequenceFormat format = s.SequenceFormats.Single();
                // With numbering on and format S00000, the first opportunity gets S00001, and the
                // opportunity counter then stands at 2.
                format.UseOpportunityNumber = true;
                format.OpportunityFormat = "S00000";
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("opportunity/edit/new");
            // Ready when the defaults are in: the price list and, last, the user as KAM.
            app.WaitForAssertion(() => Assert.Contains("Kim Berg", app.Markup), Wait);

            Change(app, "input[placeholder='Opportunity Name']", "Rack upgrade");
            // Submits the form directly rather than through a button.
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());
            app.WaitForAssertion(() => Assert.Single(server.ReadStore(s => s.Opportunities.ToArray())), Wait);

            Opportunity stored = server.ReadStore(s => s.Opportunities.Single());
            var navigation = client.Services.GetRequiredService<NavigationManager>();
            app.WaitForAssertion(() => Assert.EndsWith("opportunity/view/" + stored.ID, navigation.Uri), Wait);
            // DKK, weight 0.1 and the Lead stage are defaults the new opportunity receives, as
            // only its name was typed.
            Assert.Equal(("Rack upgrade", "S00001", "DKK", 0.1m), (stored.Name, stored.OpportunityNumber, stored.Currency, stored.Weight));
            Assert.Equal(server.Stage("Lead").ID, stored.SalesStage);
            Assert.Equal(2, server.ReadStore(s => s.SequenceNumbers.Single(n => n.area == "opportunity").nextid));
        }

        [Fact]
        public async Task J06_line_changes_give_the_opportunity_its_totals_and_weighted_value()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            // Line arguments are used the same way throughout: opportunity, description, then
            // quantity, price, cost and rank; here 1 × 12,000 with a cost of 4,000.
            await api.PostAsJsonAsync("api/opportunitylines", SalesSteps.Line(opportunity, "Rack", 1, 12000, 4000, 1));
            OpportunityLine euro = SalesSteps.Line(opportunity, "Support", 2, 100, 0, 2);
            euro.Currency = "EUR";
            // 2 × 100 EUR, converted at 7.46 to 1,492 DKK.
            await api.PostAsJsonAsync("api/opportunitylines", euro);
            OpportunityLine option = SalesSteps.Line(opportunity, "Option", 1, 5000, 0, 3);
            // Marked as an alternative, so it counts toward no total.
            option.Alternative = 1;
            await api.PostAsJsonAsync("api/opportunitylines", option);

            // 12,000 DKK + 200 EUR at 7.46; the alternative line is left out.
            Opportunity stored = server.ReadStore(s => s.Opportunities.Find(opportunity));
            // The weighted value is 13,492 × 0.1, and the cost is the rack's 4,000 alone.
            Assert.Equal((13492m, 1349.2m, 4000m), (stored.EstimatedValue, stored.wEstimatedValue, stored.CostValue));
            // The earning ratio, 9,492 / 13,492 ≈ 0.7035, is a non-terminating decimal, so both
            // sides are rounded to six places before comparing.
            Assert.Equal(Math.Round((13492m - 4000m) / 13492m, 6), Math.Round(stored.EarningPercent.Value, 6));

            Guid rack = server.ReadStore(s => s.OpportunityLines.Single(l => l.Description == "Rack").ID);
            Assert.Equal(HttpStatusCode.NoContent, (await api.DeleteAsync("api/opportunitylines/" + rack)).StatusCode);
            // Deleting the rack leaves only the euro line's 1,492.
            Assert.Equal(1492m, server.ReadStore(s => s.Opportunities.Find(opportunity).EstimatedValue));

            // A saved opportunity keeps its weighted value in step with its weight.
            stored = await api.GetFromJsonAsync<Opportunity>("api/opportunities/" + opportunity);
            stored.Weight = 0.5m;
            // The id goes in braces, a Guid form the route still accepts; at weight 0.5 the
            // weighted value becomes 1,492 × 0.5 = 746.
            await api.PutAsJsonAsync("api/opportunities/{" + opportunity + "}", stored);
            Assert.Equal(746m, server.ReadStore(s => s.Opportunities.Find(opportunity).wEstimatedValue));
        }

        [Fact]
        public async Task J06_lines_get_the_next_rank_and_move_up_and_down_within_their_opportunity()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            Guid other = server.AddOpportunity("Other");
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            // With no lines yet, the next rank is 1.
            Assert.Equal(1, await api.GetFromJsonAsync<int>("api/opportunitylines/getnextrank/" + opportunity));
            await api.PostAsJsonAsync("api/opportunitylines/savelines", new List<OpportunityLine>
            {
                SalesSteps.Line(opportunity, "A", 1, 1, 0, 1), SalesSteps.Line(opportunity, "B", 1, 1, 0, 2),
                SalesSteps.Line(opportunity, "C", 1, 1, 0, 3), SalesSteps.Line(other, "X", 1, 1, 0, 1)
            });
            // After ranks 1 to 3 the next rank is 4; X, ranked 1 under the other opportunity, is
            // not counted.
            Assert.Equal(4, await api.GetFromJsonAsync<int>("api/opportunitylines/getnextrank/{" + opportunity + "}"));

            // Reads the lines in the order they are served and joins their descriptions, so "ACB"
            // means A, then C, then B.
            async Task<string> Order() => string.Concat((await api.GetFromJsonAsync<List<OpportunityLine>>("api/OpportunityLines/getlines/" + opportunity)).Select(l => l.Description));
            Guid Id(string description) => server.ReadStore(s => s.OpportunityLines.Single(l => l.Description == description).ID);

            // C swaps with B above it, so ABC becomes ACB; then A moves below C, giving CAB.
            await api.GetAsync("api/OpportunityLines/movelineup/" + Id("C"));
            Assert.Equal("ACB", await Order());
            await api.GetAsync("api/OpportunityLines/movelinedown/" + Id("A"));
            Assert.Equal("CAB", await Order());
            // The first line moved up and the last moved down stay where they are.
            await api.GetAsync("api/OpportunityLines/movelineup/" + Id("C"));
            await api.GetAsync("api/OpportunityLines/movelinedown/" + Id("B"));
            Assert.Equal("CAB", await Order());
            // Moves only reorder lines of the same opportunity, so X keeps its rank.
            Assert.Equal(1, server.ReadStore(s => s.OpportunityLines.Single(l => l.Description == "X").Rankorder));
            // An unknown line id answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await api.GetAsync("api/OpportunityLines/movelineup/" + Guid.NewGuid())).StatusCode);
        }

        [Fact]
        public async Task J06_getnextsequence_formats_the_areas_counter_and_counts_it_up()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                SequenceFormat format = s.SequenceFormats.Single();
                // T00000 zero-pads the counter to five digits; the project format is a composite
                // format string, so counter 1 gives P-001/26.
                format.QuoteFormat = "T00000";
                format.ProjectFormat = "P-{0:000}/26";
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            async Task<string> Next(string area) => await (await api.PostAsJsonAsync("api/commands", new Command { CommandId = "getnextsequence", Body = "", Parameters = area })).Content.ReadAsStringAsync();

            // Each call takes the area's current counter and advances it, so two quote calls give
            // 1 and 2 and leave nextid at 3.
            Assert.Equal(new[] { "T00001", "T00002" }, new[] { await Next("quote"), await Next("quote") });
            Assert.Equal("P-001/26", await Next("project"));
            // No format: the plain number.
            Assert.Equal("1", await Next("opportunity"));
            Assert.Equal(3, server.ReadStore(s => s.SequenceNumbers.Single(n => n.area == "quote").nextid));
        }

        [Fact]
        public async Task J06_the_view_opened_by_its_address_on_a_fresh_start_shows_the_opportunity_and_its_stages()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            await using ClientContext client = await SignInAsync(server);
            // As a reload or a link from the company's view does: no opportunity list has loaded the stages.
            client.Services.GetRequiredService<NavigationManager>().NavigateTo("opportunity/view/" + opportunity);
            IRenderedComponent<App> app = client.Render<App>();

            app.WaitForAssertion(() => Assert.Contains("Rack upgrade A/S", app.Markup), Wait);
            // The stage combo box inside the segment editor must hold the stages seeded by
            // AddStages, in this order.
            var stages = app.FindComponent<OpportunitySegmentPopEdit>().FindComponent<SfComboBox<Guid?, SalesModelStage>>().Instance.DataSource;
            Assert.Equal(new[] { "Lead", "Offer" }, stages.Select(s => s.Name));
        }
    }
}
