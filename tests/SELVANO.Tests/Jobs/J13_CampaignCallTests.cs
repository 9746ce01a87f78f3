/*
 * Drives the "my calls" page end to end. It seeds a campaign with two targets, one owned by Kim
 * and one with no action owner, then checks that only Kim's target is listed. It then sets the
 * call's status, writes a comment and submits the form. Finally it checks that the target has left
 * the list and that the store holds the new state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.CampaignSteps;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J13_CampaignCallTests
    {
        [Fact]
        public async Task J13_CampaignCalls_open_my_call_accept_it_and_it_leaves_the_list()
        {
            using var server = new ServerFixture();
            Guid campaign = Guid.NewGuid(), delta = Guid.NewGuid(), epsilon = Guid.NewGuid(), target = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Campaigns.Add(new Campaign { ID = campaign, Subject = "Autumn calls" });
                s.Companies.Add(new Company { ID = delta, Name = "Delta A/S", Phone = "12345678" });
                s.Companies.Add(new Company { ID = epsilon, Name = "Epsilon ApS" });
                // Kim's own call with Status 1. The status drop-down later shows "Not contacted"
                // for this row, so that is how status 1 is displayed.
                s.CampaignTargets.Add(new CampaignTarget { ID = target, Campaign = campaign, Company = delta, ActionOwner = Kim, Status = 1 });
                // Someone else's call is not on my list.
                s.CampaignTargets.Add(new CampaignTarget { ID = Guid.NewGuid(), Campaign = campaign, Company = epsilon });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("mycall/browse");

            // Waits until the grid has rendered without the other target. This also makes sure the
            // grid has loaded before the click that follows.
            app.WaitForAssertion(() => Assert.DoesNotContain("Epsilon ApS", app.Find("#GridCampaignTargets").TextContent), Wait);
            ClickCell(app, "#GridCampaignTargets", "Delta A/S");
            // Picks "Accepted" from the drop-down whose current value is "Not contacted".
            Pick(app, "Not contacted", "Accepted");
            Change(app, "textarea", "Demo booked");
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            // A submitted target must drop out of the list before the store is checked.
            app.WaitForAssertion(() => Assert.DoesNotContain("Delta A/S", app.Find("#GridCampaignTargets").TextContent), Wait);
            CampaignTarget stored = server.ReadStore(s => s.CampaignTargets.Find(target));
            // Checks three things at once on the stored target: "Accepted" is saved as Status 3,
            // the target is marked Closed, and the textarea text is saved in Comments.
            Assert.Equal((3, true, "Demo booked"), (stored.Status, stored.Closed, stored.Comments));
        }
    }
}
