/*
 * Adds one company tab through the tab dialog and checks that the stored tab row holds the name,
 * placement and URL template exactly as typed.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J60_CustomTabTests
    {
        [Fact]
        public async Task J60_CustomTabs_add_a_company_tab()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("customsetup/tabs");

            Click(app, "button", "Add");
            // The dialog inputs take name, placement and URL in that order.
            Change(app, "#TabDialog input.e-input", "Weather", 0);
            Change(app, "#TabDialog input.e-input", "Firma", 1);
            Change(app, "#TabDialog input.e-input", "https://weather.example/0companycity0", 2);
            await ClickAndWaitAsync(app, "#TabDialog .btn-primary");
            app.WaitForAssertion(() => Assert.Contains("Weather", app.Find(".container table").TextContent), Wait);
            // The URL is stored verbatim, so the markers in it are not expanded when the tab is
            // saved.
            Assert.Equal(new[] { "Weather Firma https://weather.example/0companycity0" },
                server.ReadStore(s => s.CustomTabs.Select(t => t.TabName + " " + t.TabPlacement + " " + t.Url).ToArray()));
        }
    }
}
