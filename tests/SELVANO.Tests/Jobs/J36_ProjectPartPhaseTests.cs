using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J36_ProjectPartPhaseTests
    {
        [Fact]
        public async Task J36_ProjectPartPhases_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartphase/browse");

            foreach (string name in new[] { "Design", "Build" })
            {
                await ClickAndWaitAsync(app, "input[value='Add Project Participant Phase']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Design");
            app.WaitForAssertion(() => Assert.Equal("Design", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Detailed design");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Detailed design", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Build");
            app.WaitForAssertion(() => Assert.Equal("Build", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Build", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Detailed design" }, server.ReadStore(s => s.ProjectPartPhases.Select(r => r.Phase).ToArray()));
        }

        [Fact]
        public async Task J36_ProjectPartPhases_form_refuses_an_empty_phase()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartphase/browse");

            await ClickAndWaitAsync(app, "input[value='Add Project Participant Phase']");
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The Phase field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.ProjectPartPhases.ToArray()));
        }
    }
}
