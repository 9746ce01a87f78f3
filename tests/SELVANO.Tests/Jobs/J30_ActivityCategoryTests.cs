/*
 * Tests the activity-category page with the shared helper. The edit step also picks a colour, and
 * the store check reads name and colour together.
 */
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

            // This page confirms deletes in an .e-dlg-container dialog. The edit callback sets the
            // colour input to #ff0000 along with the rename.
            await AddEditDeleteAsync(app, "input[value='AddActivityCategory']", new[] { "Meeting", "Call" }, "Customer meeting", confirm: ".e-dlg-container .btn-primary", edit: () => Change(app, "input[type='color']", "#ff0000"));

            // Name and colour are joined with a space, so one string shows both the rename and the
            // colour chosen in the edit step.
            Assert.Equal(new[] { "Customer meeting #ff0000" }, server.ReadStore(s => s.ActivityCategories.Select(c => c.Name + " " + c.Color).ToArray()));
        }
    }
}
