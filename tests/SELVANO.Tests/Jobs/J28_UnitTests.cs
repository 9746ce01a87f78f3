using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J28_UnitTests
    {
        [Fact]
        public async Task J28_Units_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("unit/browse");

            foreach (string name in new[] { "Piece", "Hour" })
            {
                Click(app, "input[value='AddUnit']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Piece");
            app.WaitForAssertion(() => Assert.Equal("Piece", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Pieces");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Pieces", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Hour");
            app.WaitForAssertion(() => Assert.Equal("Hour", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Hour", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Pieces" }, server.ReadStore(s => s.Units.Select(u => u.Name).ToArray()));

            // Back lands on the product-management page.
            Click(app, "input[value='Back']");
            app.WaitForAssertion(() => Assert.Equal("Products and Prices", app.Find(".main-padded h3").TextContent), Wait);
        }

        [Fact]
        public async Task J28_Units_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("unit/browse");

            Click(app, "input[value='AddUnit']");
            app.WaitForElement("#name");
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The Name field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.Units.ToArray()));
        }
    }
}
