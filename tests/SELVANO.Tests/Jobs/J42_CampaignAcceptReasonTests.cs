/*
 * Tests the campaign accept-reason page. One test runs the shared add, edit and delete flow. The
 * other expects an empty reason to be refused, with nothing stored.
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
    public class J42_CampaignAcceptReasonTests
    {
        [Fact]
        public async Task J42_CampaignAcceptReasons_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("acceptreason/browse");

            // The button label matches the sales accept-reason page, but this route writes to
            // CampaignAcceptReasons.
            await AddEditDeleteAsync(app, "input[value='AddAcceptReason']", new[] { "Price", "Service" }, "Best price");

            Assert.Equal(new[] { "Best price" }, server.ReadStore(s => s.CampaignAcceptReasons.Select(r => r.Reason).ToArray()));
        }

        [Fact]
        public async Task J42_CampaignAcceptReasons_form_refuses_an_empty_reason()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("acceptreason/browse");

            // The form must show the Reason field's required message.
            await SaveEmptyAsync(app, "input[value='AddAcceptReason']", "The Reason field is required.");
            // An empty store after the refused save shows nothing was written.
            Assert.Empty(server.ReadStore(s => s.CampaignAcceptReasons.ToArray()));
        }
    }
}
