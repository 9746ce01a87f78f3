/*
 * Checks the history list. It first opens a company card, then goes to history/browse and clicks
 * the company there. It expects to be taken back to the same company view.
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
    public class J19_HistoryTests
    {
        [Fact]
        public async Task J19_History_lists_a_visited_company_and_opens_it_again()
        {
            using var server = new ServerFixture();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S");
            await using ClientContext client = await SignInAsync(server);
            // The company view is opened directly by its route, so the visit is recorded before
            // the history page is read.
            IRenderedComponent<App> app = client.OpenPage("company/view/" + acme);
            // The company card with its frames takes a while to load.
            app.WaitForAssertion(() => Assert.Contains("Acme A/S", app.Find("main").TextContent), Wait);

            NavigationManager navigation = client.Services.GetRequiredService<NavigationManager>();
            // Navigation runs through the renderer's InvokeAsync. The history page is reached
            // without reloading the app.
            await app.InvokeAsync(() => navigation.NavigateTo("history/browse"));
            // The grid ID "#GridGistory" is used exactly as the page defines it.
            ClickCell(app, "#GridGistory", "Acme A/S");

            app.WaitForAssertion(() => Assert.EndsWith("company/view/" + acme, navigation.Uri), Wait);
        }
    }
}
