using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J27_ProductGroupTests
    {
        [Fact]
        public async Task J27_ProductGroups_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("productgroup/browse");

            foreach (string name in new[] { "Hardware", "Software" })
            {
                Click(app, "input[value='Add']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Hardware");
            app.WaitForAssertion(() => Assert.Equal("Hardware", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Hardware and parts");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Hardware and parts", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Software");
            app.WaitForAssertion(() => Assert.Equal("Software", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Software", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Hardware and parts" }, server.ReadStore(s => s.ProductGroups.Select(g => g.GroupName).ToArray()));
        }
    }
}
