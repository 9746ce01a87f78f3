/*
 * Tests the unit browse page in two ways. One test adds, edits and deletes units, then follows
 * Back to the product page. The other saves an empty form, expects a validation message and
 * expects nothing to be stored. Each test builds its own server fixture and signed-in client.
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
    public class J28_UnitTests
    {
        [Fact]
        public async Task J28_Units_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("unit/browse");

            await AddEditDeleteAsync(app, "input[value='AddUnit']", new[] { "Piece", "Hour" }, "Pieces");

            // Of the two added names only the edited "Pieces" may be left in the store.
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

            await SaveEmptyAsync(app, "input[value='AddUnit']", "The Name field is required.");
            // The store must still be empty, so the refused save wrote nothing and the fixture
            // starts with no units.
            Assert.Empty(server.ReadStore(s => s.Units.ToArray()));
        }
    }
}
