/*
 * Tests quotes against the API and the UI. A local helper posts a quote for an opportunity and
 * returns its id. The tests check that a quote copies the opportunity's lines and that the editor
 * shows them and saves a renamed quote. They also check that a newer quote makes the older one
 * history, and that copying a quote back to the opportunity restores its lines and totals. The
 * last test makes a quote from the opportunity view and checks both the number it gets and the
 * order number the view offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class J07_QuoteTests
    {
        /// <summary>
        /// Posts a quote with a fresh id and an empty owner, and requires the response body to be
        /// that id as a JSON string before returning it.
        /// </summary>
        private static async Task<Guid> MakeQuoteAsync(HttpClient api, Guid opportunity, string name)
        {
            Guid id = Guid.NewGuid();
            var answer = await api.PostAsJsonAsync("api/quotes", new Quote { ID = id, Opportunity = opportunity, Name = name, CreateDate = DateTime.UtcNow, Owner = Guid.Empty });
            Assert.Equal("\"" + id + "\"", await answer.Content.ReadAsStringAsync());
            return id;
        }

        [Fact]
        public async Task J07_Quotes_shows_the_copied_lines_and_saves_its_name()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            await api.PostAsJsonAsync("api/opportunitylines/savelines", new List<OpportunityLine>
            {
                SalesSteps.Line(opportunity, "Server rack", 1, 12000, 4000, 1), SalesSteps.Line(opportunity, "Installation", 8, 950, 500, 2)
            });
            Guid quote = await MakeQuoteAsync(api, opportunity, "Offer 1");
            await using ClientContext client = await SignInAsync(server);
            // The id in upper case still opens the quote.
            IRenderedComponent<App> app = client.OpenPage("quote/edit/" + quote.ToString().ToUpper());

            // Both copied lines must show: one row holds the rack, the other the installation's 8
            // × 950 = 7,600.00.
            app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("#GridQuoteLines tbody tr").Count(r => r.TextContent.Contains("Server rack") || r.TextContent.Contains("7,600.00"))), Wait);
            Change(app, "#quotename", "Offer 1 (revised)");
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());
            // The renamed quote is checked in the store, not only on screen.
            app.WaitForAssertion(() => Assert.Equal("Offer 1 (revised)", server.ReadStore(s => s.Quotes.Find(quote).Name)), Wait);
        }

        [Fact]
        public async Task J07_quotes_copy_the_lines_both_ways_and_the_newest_is_current()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            // Before any quote exists, the lookup answers a quote with an empty id rather than an
            // error.
            Assert.Equal(Guid.Empty, (await api.GetFromJsonAsync<Quote>("api/quotes/byopportunity/" + opportunity)).ID);
            await api.PostAsJsonAsync("api/opportunitylines/savelines", new List<OpportunityLine>
            {
                SalesSteps.Line(opportunity, "Rack", 1, 12000, 4000, 1), SalesSteps.Line(opportunity, "Install", 8, 950, 500, 2)
            });
            Guid first = await MakeQuoteAsync(api, opportunity, "Offer 1");
            // The quote's lines keep the descriptions and ranks of the opportunity lines.
            Assert.Equal(new[] { ("Rack", 1), ("Install", 2) }, server.ReadStore(s => s.QuoteLines.Where(l => l.Quote == first).OrderBy(l => l.rankorder).Select(l => new { l.Description, l.rankorder }).AsEnumerable().Select(l => (l.Description, l.rankorder)).ToArray()));

            // The opportunity changes, a second quote is made from it: the first becomes history.
            Guid install = server.ReadStore(s => s.OpportunityLines.Single(l => l.Description == "Install").ID);
            await api.DeleteAsync("api/opportunitylines/" + install);
            // Deleting the install line before the second quote is made means the two quotes
            // differ.
            Guid second = await MakeQuoteAsync(api, opportunity, "Offer 2");
            Assert.Equal(second, (await api.GetFromJsonAsync<Quote>("api/quotes/byopportunity/{" + opportunity + "}")).ID);
            Assert.True(server.ReadStore(s => s.Quotes.Find(first).History));
            // Only the rack was left on the opportunity when the second quote copied its lines.
            Assert.Single(server.ReadStore(s => s.QuoteLines.Where(l => l.Quote == second).ToArray()));

            // Making the first current again copies its lines back and sums them.
            await api.PostAsJsonAsync("api/quotes/quotetoopportunity/" + first, new Quote());
            Assert.Equal("Install,Rack", string.Join(",", server.ReadStore(s => s.OpportunityLines.Where(l => l.Opportunity == opportunity).Select(l => l.Description).OrderBy(d => d).ToArray())));
            // 12,000 + 8 × 950 = 19,600.
            Assert.Equal(19600m, server.ReadStore(s => s.Opportunities.Find(opportunity).EstimatedValue));
            // The flags swap: the first quote is current again and the second becomes history.
            Assert.Equal((false, true), server.ReadStore(s => (s.Quotes.Find(first).History, s.Quotes.Find(second).History)));

            await api.PostAsJsonAsync("api/quotes/quotetoorder/" + first, new Quote());
            // Converting to an order freezes the quote.
            Assert.True(server.ReadStore(s => s.Quotes.Find(first).Frozen));
        }

        [Fact]
        public async Task J07_a_quote_made_on_the_view_gets_a_T_number_and_the_view_shows_its_O_order_number()
        {
            using var server = new ServerFixture();
            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            await api.PostAsJsonAsync("api/opportunitylines", SalesSteps.Line(opportunity, "Server rack", 1, 12000, 4000, 1));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("opportunity/browse");
            // Opens the opportunity view by clicking its row in the browse grid.
            ClickCell(app, "#GridOpportunityBrowse", "Rack upgrade");
            app.WaitForAssertion(() => Assert.Contains("Server rack", app.Markup), Wait);

            Click(app, "a.dropdown-item", "MakeQuote");
            // Waits on the store, not the screen, for the first quote's number.
            app.WaitForAssertion(() => Assert.Equal("T0001", server.ReadStore(s => s.Quotes.Single().QuoteNumber)), Wait);
            // The view reads its current quote again and offers it as an order.
            Click(app, "button.btn-outline-secondary", "refresh");
            Click(app, "a.dropdown-item", "Convert to order");
            app.WaitForAssertion(() => Assert.Contains("Convert current quote number T0001 to order number (O0001)", app.Find(".e-dialog").TextContent), Wait);
        }
    }
}
