/*
 * Exercises the access users page against the licence limit. Activating a seeded inactive user is
 * refused, roles are changed through a list and saved, and an invited user is stored inactive with
 * one role. A second test renders App directly at the page address, as on a reload, and checks
 * that the licence count and the grid still fill.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J52_AccessUserTests
    {
        [Fact]
        public async Task J52_AccessUsers_refuse_an_activation_past_the_licence_set_roles_and_invite()
        {
            using var server = new ServerFixture();
            // Active is left at its default, so the seeded user starts inactive; the existing role
            // row lets the later role edit show that existing roles are kept.
            server.ChangeStore(s =>
            {
                s.AspNetUsers.Add(new AspNetUser { Id = "eva", UserName = "eva@example.com", Email = "eva@example.com" });
                s.AspNetUserRoles.Add(new AspNetUserRole { UserId = "eva", RoleId = "90" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("accessusers/browse");
            // The header counts active users against available licences; zero are available here.
            app.WaitForAssertion(() => Assert.Contains("0 active users of 0 available", app.Find(".main-padded p").TextContent), Wait);

            // The licence stand-in grants no seats: activating Eva is refused and she stays inactive.
            app.InvokeAsync(() => app.FindAll("#Grid tbody tr").Single(r => r.TextContent.Contains("eva@example.com"))
                .QuerySelector("button").ClickAsync(new MouseEventArgs())).GetAwaiter().GetResult();
            // The refusal appears in a dialog, which is dismissed before the row is edited
            // further.
            app.WaitForAssertion(() => Assert.Contains("You have no more licenses.", app.Find(".e-dlg-container").TextContent), Wait);
            Click(app, ".e-dlg-container .btn-primary");
            // The store confirms that the refused attempt left Active false.
            Assert.False(server.ReadStore(s => s.AspNetUsers.Single(u => u.Id == "eva").Active));

            ClickCell(app, "#Grid", "eva@example.com");
            // Picking Admin, as the assertion below shows, adds role id 10 next to the seeded 90.
            Click(app, "li.e-list-item", "Admin");
            Click(app, "input[value='Save']");
            // Role ids are compared as sorted strings, so "10" comes before "90"; the old role
            // survives the save.
            app.WaitForAssertion(() => Assert.Equal(new[] { "10", "90" },
                server.ReadStore(s => s.AspNetUserRoles.Where(r => r.UserId == "eva").Select(r => r.RoleId).OrderBy(r => r).ToArray())), Wait);

            Click(app, "button", "Invite new user");
            Change(app, ".e-dialog input.e-input", "new.user@example.com");
            Click(app, ".e-dialog button[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("new.user@example.com", app.Find("#Grid").TextContent), Wait);
            // The invited user's role is found through the User and Role navigations, and exactly
            // one role named User must exist.
            Assert.Equal(new[] { "User" }, server.ReadStore(s => s.AspNetUserRoles.Where(r => r.User.UserName == "new.user@example.com").Select(r => r.Role.Name).ToArray()));
            // The invited account is stored but not activated.
            Assert.False(server.ReadStore(s => s.AspNetUsers.Single(u => u.UserName == "new.user@example.com").Active));
        }

        [Fact]
        public async Task J52_AccessUsers_opened_by_its_address_on_a_fresh_start_shows_the_licence_count()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            // As a reload does: the page is the address the app starts at, before App has filled AppData.
            client.Services.GetRequiredService<NavigationManager>().NavigateTo("accessusers/browse");
            IRenderedComponent<App> app = client.Render<App>();

            app.WaitForAssertion(() => Assert.Contains("0 active users of 0 available", app.Find(".main-padded p").TextContent), Wait);
            // The grid must also list the signed-in account without any earlier navigation inside
            // App.
            app.WaitForAssertion(() => Assert.Contains("kim.berg@example.com", app.Find("#Grid").TextContent), Wait);
        }
    }
}
