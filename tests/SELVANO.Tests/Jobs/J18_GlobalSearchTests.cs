/*
 * Exercises the global search from the sidebar input. A first search lists a company, and a second
 * search must replace those hits. The second search finds both a company and its contact. Clicking
 * a company hit must then navigate to that company's view page.
 */
using System;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J18_GlobalSearchTests
    {
        [Fact]
        public async Task J18_GlobalSearch_from_the_sidebar_finds_companies_and_contacts_and_opens_a_hit()
        {
            using var server = new ServerFixture();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S", "Ann Acmeson");
            CompanySteps.AddCompany(server, "Beta ApS");
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("");

            // The sidebar's search box opens the search; a second search replaces the hits.
            Change(app, "nav input.app-search", "beta");
            app.WaitForAssertion(() => Assert.Contains("Beta ApS", app.Find("main").TextContent), Wait);
            Change(app, "nav input.app-search", "acme");
            app.WaitForAssertion(() => Assert.Contains("Ann Acmeson", app.Find("main").TextContent), Wait);
            // The hits of the first search must be gone, not shown next to the new ones.
            Assert.DoesNotContain("Beta", app.Find("main").TextContent);
            ClickCell(app, "main", "Acme A/S");

            // Opening a hit navigates to company/view/ followed by the company's ID.
            app.WaitForAssertion(() => Assert.EndsWith("company/view/" + acme, client.Services.GetRequiredService<NavigationManager>().Uri), Wait);
        }
    }
}
