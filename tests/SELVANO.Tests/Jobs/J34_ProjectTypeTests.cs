/*
 * Tests the project-type page. One test runs the shared add, edit and delete flow. The other
 * expects an empty form to be refused by validation, with nothing stored.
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
    public class J34_ProjectTypeTests
    {
        [Fact]
        public async Task J34_ProjectTypes_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projecttype/browse");

            await AddEditDeleteAsync(app, "input[value='AddProjectType']", new[] { "Internal", "Customer" }, "Internal development");

            // After the flow, only the edited "Internal development" is in the store.
            Assert.Equal(new[] { "Internal development" }, server.ReadStore(s => s.ProjectTypes.Select(r => r.Name).ToArray()));
        }

        [Fact]
        public async Task J34_ProjectTypes_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projecttype/browse");

            // The expected text is the validation message for the Name field.
            await SaveEmptyAsync(app, "input[value='AddProjectType']", "The Name field is required.");
            // Empty afterwards, so the fixture seeds no project types and the invalid form added
            // none.
            Assert.Empty(server.ReadStore(s => s.ProjectTypes.ToArray()));
        }
    }
}
