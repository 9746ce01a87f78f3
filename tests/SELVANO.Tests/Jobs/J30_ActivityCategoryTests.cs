using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J30_ActivityCategoryTests
    {
        [Fact]
        public async Task J30_ActivityCategories_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("activitycategory/browse");

            foreach (string name in new[] { "Meeting", "Call" })
            {
                // The page gives the form its blank category 200 ms after the dialog opens: wait for its handler.
                await ClickAndWaitAsync(app, "input[value='AddActivityCategory']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Meeting");
            app.WaitForAssertion(() => Assert.Equal("Meeting", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Customer meeting");
            Change(app, "input[type='color']", "#ff0000");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Customer meeting", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Call");
            app.WaitForAssertion(() => Assert.Equal("Call", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, ".e-dlg-container .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Call", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Customer meeting #ff0000" }, server.ReadStore(s => s.ActivityCategories.Select(c => c.Name + " " + c.Color).ToArray()));
        }
    }
}
