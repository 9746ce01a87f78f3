/*
 * Tests the privacy pages. Ticking the agreement box writes an accepted row under the caller's
 * user name, and unticking removes the row altogether. The legal menu links lead to a person
 * search whose grid lists every seeded contact.
 */
using System;
using System.Linq;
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
    public class J73_GdprTests
    {
        [Fact]
        public async Task J73_Gdpr_the_agreement_is_accepted_by_me_then_withdrawn()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("legal/confirmgdpr");

            Change(app, ".e-card input[type='checkbox']", true);
            StoreWait.Until(() => Assert.Equal("kim.berg@example.com True", server.ReadStore(s => s.SettingsAdProtects.Select(a => a.UserName + " " + a.Accepted).Single())));
            // Once accepted, the card shows the caller's user name.
            Assert.Contains("kim.berg@example.com", app.Find(".e-card").TextContent);

            Change(app, ".e-card input[type='checkbox']", false);
            // Withdrawal removes the row instead of storing Accepted as false, so the store must
            // end empty.
            StoreWait.Until(() => Assert.Empty(server.ReadStore(s => s.SettingsAdProtects.ToArray())));
        }

        [Fact]
        public async Task J73_Gdpr_the_menu_leads_to_finding_a_person_among_the_contacts()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.Contacts.AddRange(
                new Contact { ID = Guid.NewGuid(), FirstNames = "Ann", LastNames = "Lee", FullName = "Ann Lee" },
                new Contact { ID = Guid.NewGuid(), FirstNames = "Bo", LastNames = "Ek", FullName = "Bo Ek" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("legal/browse");
            // The menu renders asynchronously, so the first link is awaited and the second is then
            // checked directly.
            app.WaitForAssertion(() => Assert.NotNull(app.Find("a[href='/legal/findperson']")), Wait);
            Assert.NotNull(app.Find("a[href='/legal/confirmgdpr']"));

            // Navigation is done through the NavigationManager inside the renderer's dispatcher
            // rather than by clicking the link.
            await app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo("legal/findperson"));

            // Rows are read by their first cell, which holds the first names, and sorted before
            // comparing because the grid's order is not part of the rule.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Ann", "Bo" }, app.FindAll(".sf-grid tbody tr").Select(r => r.Children[0].TextContent.Trim()).OrderBy(n => n).ToArray()), Wait);
        }
    }
}
