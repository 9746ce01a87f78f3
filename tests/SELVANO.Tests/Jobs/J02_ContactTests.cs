/*
 * Runs the contact card end to end against a test server. A company with one contact is seeded,
 * and a signed-in client opens that contact's page. The test then watches the server's store while
 * the card loads and two of its switches are ticked.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J02_ContactTests
    {
        [Fact]
        public async Task J02_Contacts_the_card_makes_its_custom_field_row_then_syncs_to_Outlook_and_retires()
        {
            using var server = new ServerFixture();
            CompanySteps.AddCompany(server, "Acme A/S", "Ann Olsen");
            // Single() also fails the test unless the seeded company brought exactly one contact.
            Guid ann = server.ReadStore(s => s.Contacts.Single().ID);
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("contact/view/" + ann);

            // The contact card with its frames takes a while to load. Its custom field row is missing (404): the card makes it.
            app.WaitForAssertion(() => Assert.Contains("Ann Olsen", app.Find("main").TextContent), Wait);
            // Comparing to a one-element array means exactly one custom field row, and it must
            // belong to this contact; a second row made on load would fail.
            app.WaitForAssertion(() => Assert.Equal(new[] { ann }, server.ReadStore(s => s.ContactUdefs.Select(u => u.ContactId).ToArray())), Wait);
            Change(app, "#outlooksync input", true);
            Change(app, "#retired input", true);

            app.WaitForAssertion(() => Assert.True(server.ReadStore(s => s.Contacts.Single().Retired)), Wait);
            // Only this contact's sync entries are compared, so exactly one must be recorded and
            // its command must be add.
            app.WaitForAssertion(() => Assert.Equal(new[] { "add" }, server.ReadStore(s => s.ContactSyncs.Where(c => c.Contact == ann).Select(c => c.Command).ToArray())), Wait);
        }
    }
}
