/*
 * Tests the lead-source page. One test runs the shared add, edit and delete flow. The other checks
 * that an empty name is refused by validation and leaves the store empty.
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
    public class J37_LeadSourceTests
    {
        [Fact]
        public async Task J37_LeadSources_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadsource/browse");

            await AddEditDeleteAsync(app, "input[value='Add Lead Source']", new[] { "Website", "Fair" }, "Website form");

            // The store's property is a lowercase name, and only the edited value "Website form"
            // should remain.
            Assert.Equal(new[] { "Website form" }, server.ReadStore(s => s.LeadSources.Select(r => r.name).ToArray()));
        }

        [Fact]
        public async Task J37_LeadSources_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadsource/browse");

            // The validation text uses the field name as written, lowercase, so the expected
            // message is "The name field is required."
            await SaveEmptyAsync(app, "input[value='Add Lead Source']", "The name field is required.");
            Assert.Empty(server.ReadStore(s => s.LeadSources.ToArray()));
        }
    }
}
