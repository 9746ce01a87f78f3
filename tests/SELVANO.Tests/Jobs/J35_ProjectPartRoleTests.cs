using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J35_ProjectPartRoleTests
    {
        [Fact]
        public async Task J35_ProjectPartRoles_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartrole/browse");

            foreach (string name in new[] { "Architect", "Tester" })
            {
                await ClickAndWaitAsync(app, "input[value='Add Project Participant Role']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find(".sf-grid").TextContent), Wait);
            }

            ClickCell(app, ".sf-grid", "Architect");
            app.WaitForAssertion(() => Assert.Equal("Architect", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Lead architect");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Lead architect", app.Find(".sf-grid").TextContent), Wait);

            ClickCell(app, ".sf-grid", "Tester");
            app.WaitForAssertion(() => Assert.Equal("Tester", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Tester", app.Find(".sf-grid").TextContent), Wait);

            Assert.Equal(new[] { "Lead architect" }, server.ReadStore(s => s.ProjectPartRoles.Select(r => r.RoleName).ToArray()));
        }

        [Fact]
        public async Task J35_ProjectPartRoles_form_refuses_an_empty_role_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartrole/browse");

            await ClickAndWaitAsync(app, "input[value='Add Project Participant Role']");
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The RoleName field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.ProjectPartRoles.ToArray()));
        }
    }
}
