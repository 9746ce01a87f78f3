/*
 * Saves a token on the setup/economic page, queues two sync commands, and checks that the token is
 * stored as typed but returned masked by the API.
 */
using System.Linq;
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
    public class J66_EconomicTests
    {
        [Fact]
        public async Task J66_Economic_the_token_is_stored_write_only_and_the_sync_actions_are_queued()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/economic");

            // No token is stored yet: the box is emptied once the settings are read.
            app.WaitForAssertion(() => Assert.Equal("", app.Find("input[placeholder='Enter Token']").GetAttribute("value")), Wait);
            // The token is typed only after the box has been filled from the stored settings, so
            // loading cannot overwrite it.
            Change(app, "input[placeholder='Enter Token']", "tok-123");
            Click(app, "button", "Save");
            // Exactly one settings row must end up holding the typed token.
            StoreWait.Until(() => Assert.Equal("tok-123", server.ReadStore(s => s.EconSettings.Single().Token)));

            Click(app, "button", "Reset economic synchronization");
            Click(app, "button", "Sync Full");
            // Each button adds one command row with Taken false; sorting makes the check
            // independent of row order.
            StoreWait.Until(() => Assert.Equal(new[] { "reseteconomicsynchronization False", "syncfull False" },
                server.ReadStore(s => s.CmdEcons.Select(c => c.Command + " " + c.Taken).OrderBy(c => c).ToArray())));

            EconSetting read = await server.CreateApiClient(await server.SignInAsync()).GetFromJsonAsync<EconSetting>("api/econsettings");
            // The API returns a fixed mask instead of the stored token.
            Assert.Equal("**********", read.Token);
        }
    }
}
