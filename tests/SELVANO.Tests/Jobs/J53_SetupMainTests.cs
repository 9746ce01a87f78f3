/*
 * Checks the setup accordion for two kinds of user. The default signed-in user sees version info,
 * subscription values and five employee administration links. A user signed in by configured name
 * with roles 90 and 11 sees the customize links, no Subscription header and no admin links. Panels
 * are opened by clicking their header text and read only after a wait.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J53_SetupMainTests
    {
        /// <summary>
        /// Collects the href of every link in every accordion panel currently rendered, so the
        /// result follows whichever panels are open.
        /// </summary>
        private static string[] Links(IRenderedComponent<App> app) => app.FindAll(".e-acrdn-panel a").Select(a => a.GetAttribute("href")).ToArray();

        [Fact]
        public async Task J53_SetupMain_shows_the_refused_subscription_the_version_and_the_admin_links()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup");

            Click(app, ".e-acrdn-header", "Version Info");
            app.WaitForAssertion(() => Assert.Contains("Build : 1.0.0", app.Find(".e-acrdn-panel").TextContent), Wait);

            // The licence stand-in's answer: no seats, no trial, an ended period.
            Click(app, ".e-acrdn-header", "Subscription");
            // The panels' second row carries three columns, compared in column order.
            app.WaitForAssertion(() => Assert.Equal(new[] { "0", "False", "No licence" },
                app.FindAll(".e-acrdn-panel .row")[1].QuerySelectorAll(".col").Select(c => c.TextContent).ToArray()), Wait);
            // The fourth row's third column is checked straight after, once the panel has
            // rendered.
            Assert.Equal("0", app.FindAll(".e-acrdn-panel .row")[3].QuerySelectorAll(".col")[2].TextContent);

            Click(app, ".e-acrdn-header", "Employees and Teams");
            // Assert.Equal compares the sequences in order, so the link order is part of the
            // check.
            app.WaitForAssertion(() => Assert.Equal(new[] { "employee/browse", "employeerole/browse", "employee/changeowner", "businessunit/browse", "team/browse" }, Links(app)), Wait);
        }

        [Fact]
        public async Task J53_SetupMain_gives_a_config_user_no_subscription_and_no_admin_links()
        {
            // With overrides the sign-in user name, so SignInAsync signs in as the account seeded
            // below instead of the default user.
            using var server = new ServerFixture().With("SignIn:UserName", "sam@example.com");
            server.ChangeStore(s =>
            {
                // This account is active and holds role ids 90 and 11.
                s.AspNetUsers.Add(new AspNetUser { Id = "sam", UserName = "sam@example.com", Email = "sam@example.com", Active = true });
                s.AspNetUserRoles.Add(new AspNetUserRole { UserId = "sam", RoleId = "90" });
                s.AspNetUserRoles.Add(new AspNetUserRole { UserId = "sam", RoleId = "11" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup");

            Click(app, ".e-acrdn-header", "Customize");
            app.WaitForAssertion(() => Assert.Contains("/customsetup/fields", Links(app)), Wait);
            // Header text is trimmed first, so surrounding whitespace in the markup cannot hide a
            // match.
            Assert.DoesNotContain(app.FindAll(".e-acrdn-header"), h => h.TextContent.Trim() == "Subscription");

            Click(app, ".e-acrdn-header", "Employees and Teams");
            // The panel opens but lists no links at all.
            app.WaitForAssertion(() => Assert.Empty(Links(app)), Wait);
        }
    }
}
