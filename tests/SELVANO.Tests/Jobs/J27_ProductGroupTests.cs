/*
 * Runs the product-group browse page through a signed-in client against its own server fixture,
 * then reads the fixture's store directly to check which group names were persisted.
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
    public class J27_ProductGroupTests
    {
        [Fact]
        public async Task J27_ProductGroups_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("productgroup/browse");

            // Hardware and Software are the names to add and "Hardware and parts" is the edited
            // name, so the store check below expects only that edited name to be left.
            await AddEditDeleteAsync(app, "input[value='Add']", new[] { "Hardware", "Software" }, "Hardware and parts");

            Assert.Equal(new[] { "Hardware and parts" }, server.ReadStore(s => s.ProductGroups.Select(g => g.GroupName).ToArray()));
        }
    }
}
