using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J37_LeadSourceTests
    {
        [Fact]
        public async Task J37_LeadSources_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadsource/browse");

            foreach (string name in new[] { "Website", "Fair" })
            {
                await ClickAndWaitAsync(app, "input[value='Add Lead Source']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Website");
            app.WaitForAssertion(() => Assert.Equal("Website", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Website form");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Website form", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Fair");
            app.WaitForAssertion(() => Assert.Equal("Fair", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Fair", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Website form" }, server.ReadStore(s => s.LeadSources.Select(r => r.name).ToArray()));
        }

        [Fact]
        public async Task J37_LeadSources_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadsource/browse");

            await ClickAndWaitAsync(app, "input[value='Add Lead Source']");
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The name field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.LeadSources.ToArray()));
        }
    }
}
