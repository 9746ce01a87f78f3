using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J31_ActTaskCategoryTests
    {
        [Fact]
        public async Task J31_TaskCategories_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("taskcategory/browse");

            foreach (string name in new[] { "Follow-up", "Paperwork" })
            {
                // The page gives the form its blank category 200 ms after the dialog opens: wait for its handler.
                await ClickAndWaitAsync(app, "input[value='AddTaskCategory']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Follow-up");
            app.WaitForAssertion(() => Assert.Equal("Follow-up", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Follow-up call");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Follow-up call", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Paperwork");
            app.WaitForAssertion(() => Assert.Equal("Paperwork", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Paperwork", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Follow-up call" }, server.ReadStore(s => s.ActTaskCategories.Select(c => c.Name).ToArray()));
        }
    }
}
