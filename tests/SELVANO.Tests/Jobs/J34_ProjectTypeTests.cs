using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J34_ProjectTypeTests
    {
        [Fact]
        public async Task J34_ProjectTypes_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projecttype/browse");

            foreach (string name in new[] { "Internal", "Customer" })
            {
                await ClickAndWaitAsync(app, "input[value='AddProjectType']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Internal");
            app.WaitForAssertion(() => Assert.Equal("Internal", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Internal development");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Internal development", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Customer");
            app.WaitForAssertion(() => Assert.Equal("Customer", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Customer", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Internal development" }, server.ReadStore(s => s.ProjectTypes.Select(r => r.Name).ToArray()));
        }

        [Fact]
        public async Task J34_ProjectTypes_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projecttype/browse");

            await ClickAndWaitAsync(app, "input[value='AddProjectType']");
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The Name field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.ProjectTypes.ToArray()));
        }
    }
}
