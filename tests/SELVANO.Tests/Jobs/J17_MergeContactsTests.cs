/*
 * Merges two contacts of one company through the contact browse grid. Each contact gets one
 * activity in the store. After the merge, a single contact must be left, and both activities must
 * point to it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J17_MergeContactsTests
    {
        [Fact]
        public async Task J17_MergeContacts_two_ticked_contacts_become_one_with_both_activities()
        {
            using var server = new ServerFixture();
            CompanySteps.AddCompany(server, "Acme A/S", "Ann Olsen", "Ann Olsen-Berg");
            // Ordering by last name puts "Olsen" before "Olsen-Berg", because a prefix sorts
            // first. So ids[0] is the first contact and ids[1] is the second.
            Guid[] ids = server.ReadStore(s => s.Contacts.OrderBy(c => c.LastNames).Select(c => c.ID).ToArray());
            server.ChangeStore(s =>
            {
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Call", Contact = ids[0], Start = DateTime.UtcNow, Finish = DateTime.UtcNow });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Visit", Contact = ids[1], Start = DateTime.UtcNow, Finish = DateTime.UtcNow });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("contact/browse");

            CompanySteps.Check(app, "Advanced settings");
            CompanySteps.Tick(app, "#GridContactBrowse", "Olsen");
            CompanySteps.Tick(app, "#GridContactBrowse", "Olsen-Berg");
            Click(app, "button.dropdown-item", "Merge Contacts");
            Click(app, "button", "Merge");
            Click(app, ".e-dlg-container .btn-primary");

            // Waits until exactly one contact is left in the store.
            app.WaitForAssertion(() => Assert.Single(server.ReadStore(s => s.Contacts.ToArray())), Wait);
            Guid staying = server.ReadStore(s => s.Contacts.Single().ID);
            // Both the "Call" and the "Visit" activity must now refer to the surviving contact,
            // whichever of the two it is.
            Assert.All(server.ReadStore(s => s.Activities.ToArray()), a => Assert.Equal(staying, a.Contact));
        }
    }
}
