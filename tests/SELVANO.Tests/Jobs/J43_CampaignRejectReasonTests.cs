/*
 * Runs the shared add, edit and delete flow on the campaign reject-reason page. It then checks
 * that only the edited reason is stored.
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
    public class J43_CampaignRejectReasonTests
    {
        [Fact]
        public async Task J43_CampaignRejectReasons_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("rejectreason/browse");

            // This page's grid is matched with div.sf-grid, which is passed as grid.
            await AddEditDeleteAsync(app, "input[value='AddRejectReason']", new[] { "Price", "Service" }, "Best price", grid: "div.sf-grid");

            // The result is read from CampaignRejectReasons and must hold only "Best price".
            Assert.Equal(new[] { "Best price" }, server.ReadStore(s => s.CampaignRejectReasons.Select(r => r.Reason).ToArray()));
        }
    }
}
