using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J43_CampaignRejectReasonTests
    {
        [Fact]
        public async Task J43_CampaignRejectReasons_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("rejectreason/browse");

            foreach (string reason in new[] { "Price", "Service" })
            {
                Click(app, "input[value='AddRejectReason']");
                Change(app, "#name", reason);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(reason, app.Find("div.sf-grid").TextContent), Wait);
            }

            ClickCell(app, "div.sf-grid", "Price");
            app.WaitForAssertion(() => Assert.Equal("Price", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Best price");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Best price", app.Find("div.sf-grid").TextContent), Wait);

            ClickCell(app, "div.sf-grid", "Service");
            app.WaitForAssertion(() => Assert.Equal("Service", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Service", app.Find("div.sf-grid").TextContent), Wait);

            Assert.Equal(new[] { "Best price" }, server.ReadStore(s => s.CampaignRejectReasons.Select(r => r.Reason).ToArray()));
        }
    }
}
