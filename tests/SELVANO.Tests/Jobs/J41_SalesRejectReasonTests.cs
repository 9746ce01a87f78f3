/*
 * Runs the shared add, edit and delete flow on the sales reject-reason page. It then checks that
 * only the edited reason is stored.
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
    public class J41_SalesRejectReasonTests
    {
        [Fact]
        public async Task J41_SalesRejectReasons_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("salesrejectreason/browse");

            // The add control is the first button inside div.control-section, not an input found
            // by its value.
            await AddEditDeleteAsync(app, "div.control-section > button:first-of-type", new[] { "Price", "Service" }, "Best price");

            // The data lands in OpportunityRejectReasons, with just "Best price" left.
            Assert.Equal(new[] { "Best price" }, server.ReadStore(s => s.OpportunityRejectReasons.Select(r => r.Reason).ToArray()));
        }
    }
}
