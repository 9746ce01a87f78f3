/*
 * Tests the sales pipeline. The kanban page shows one card per open opportunity with per-stage
 * counts, and moving a card changes the opportunity's stage and weight. The pipelineitems API
 * lists the open opportunities, filters them to the user's own, and refuses a move to an unknown
 * stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J08_PipelineTests
    {
        [Fact]
        public async Task J08_Pipeline_shows_a_card_per_open_opportunity_and_a_moved_card_changes_its_stage()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid rack = server.AddOpportunity("Rack upgrade");
            server.AddOpportunity("Cabling");
            // Gives the rack a value so the weighted value after the move can be checked.
            server.ChangeStore(s => s.Opportunities.Find(rack).EstimatedValue = 20000);
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("pipeline");

            app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".e-kanban .e-card").Count), Wait);
            // Column headers show each stage's card count.
            Assert.Contains("Lead 2", app.Find(".e-kanban thead").TextContent);
            int card = app.FindAll(".e-kanban .e-card").ToList().FindIndex(c => c.TextContent.Contains("Rack upgrade"));
            // The card's column list: Lead, Offer.
            Change(app, ".e-kanban .e-card select", "1", card);

            app.WaitForAssertion(() => Assert.Equal(server.Stage("Offer").ID, server.ReadStore(s => s.Opportunities.Find(rack).SalesStage)), Wait);
            Opportunity moved = server.ReadStore(s => s.Opportunities.Find(rack));
            // Offer carries weight 0.5, so 20,000 × 0.5 = 10,000.
            Assert.Equal((0.5m, 10000m), (moved.Weight, moved.wEstimatedValue));
            app.WaitForAssertion(() => Assert.Contains("Offer 1", app.Find(".e-kanban thead").TextContent), Wait);
        }

        [Fact]
        public async Task J08_pipeline_items_are_the_open_opportunities_and_a_move_needs_a_known_stage()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid mine = server.AddOpportunity("Mine");
            Guid closed = server.AddOpportunity("Closed");
            Guid others = server.AddOpportunity("Colleague's");
            server.ChangeStore(s =>
            {
                // The closed opportunity is left out of the pipeline; the one with another KAM is
                // kept in the full list.
                s.Opportunities.Find(closed).Closed = true;
                s.Opportunities.Find(others).KAM = Guid.NewGuid();
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            List<PipelineItem> all = await api.GetFromJsonAsync<List<PipelineItem>>("api/pipelineitems");
            // Sorted ordinally so the comparison does not depend on the order the server returns.
            Assert.Equal(new[] { "Colleague's", "Mine" }, all.Select(i => i.Title).OrderBy(t => t, StringComparer.Ordinal).ToArray());
            Assert.Equal(server.Stage("Lead").ID.ToString(), all.First().Status);
            // getmine drops the colleague's opportunity, whose KAM was replaced, leaving one card.
            PipelineItem card = Assert.Single(await api.GetFromJsonAsync<List<PipelineItem>>("api/pipelineitems/getmine"));
            Assert.Equal(("Mine", "Kim Berg"), (card.Title, card.OwnerName));

            card.Status = Guid.NewGuid().ToString();
            // A status that names no stage answers 404 and leaves the stored stage at Lead.
            Assert.Equal(HttpStatusCode.NotFound, (await api.PutAsJsonAsync("/api/pipelineitems/" + card.Id, card)).StatusCode);
            Assert.Equal(server.Stage("Lead").ID, server.ReadStore(s => s.Opportunities.Find(mine).SalesStage));
        }
    }
}
