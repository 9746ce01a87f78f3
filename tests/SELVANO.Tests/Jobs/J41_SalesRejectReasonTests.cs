using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J41_SalesRejectReasonTests
    {
        [Fact]
        public async Task J41_SalesRejectReasons_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("salesrejectreason/browse");

            foreach (string reason in new[] { "Price", "Service" })
            {
                Click(app, "div.control-section > button:first-of-type");
                Change(app, "#name", reason);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(reason, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Price");
            app.WaitForAssertion(() => Assert.Equal("Price", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Best price");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Best price", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Service");
            app.WaitForAssertion(() => Assert.Equal("Service", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Service", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Best price" }, server.ReadStore(s => s.OpportunityRejectReasons.Select(r => r.Reason).ToArray()));
        }
    }
}
