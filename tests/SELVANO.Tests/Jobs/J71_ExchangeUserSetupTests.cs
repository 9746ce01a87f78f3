/*
 * Checks the signed-in employee's own sync setup page. A settings row already holds a mailbox
 * user, which the page must show. Saving with both switches on must set the use flag, and a reset
 * must clear it again.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J71_ExchangeUserSetupTests
    {
        [Fact]
        public async Task J71_ExchangeUserSetup_my_sync_switches_are_saved_then_reset()
        {
            using var server = new ServerFixture();
            // The row is tied to the employee found by the sign-in address, so the page loads it
            // as the caller's own settings.
            server.ChangeStore(s => s.SettingsEmployees.Add(new SettingsEmployee { Employee = s.FindEmployee("kim.berg@example.com").ID, ExchangeUser = "kim@contoso.example" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/exchangesetup");
            app.WaitForAssertion(() => Assert.Equal("kim@contoso.example", app.Find("input.e-input").GetAttribute("value")), Wait);

            Change(app, "input.e-switch", true, 0);
            Change(app, "input.e-switch", true, 1);
            Click(app, "button", "Save");
            app.WaitForAssertion(() => Assert.Contains("Values Submitted Successfully!", app.Markup), Wait);
            // The store is read right after the success message, since that message appears only
            // once the save has returned.
            Assert.True(server.ReadStore(s => s.SettingsEmployees.Single().ExchangeUse));

            Click(app, "button", "Reset");
            app.WaitForAssertion(() => Assert.Contains("Values reset successfully!", app.Markup), Wait);
            // Single also checks that the reset keeps the one settings row rather than deleting
            // it.
            Assert.False(server.ReadStore(s => s.SettingsEmployees.Single().ExchangeUse));
        }
    }
}
