/*
 * Checks the incoming lead mailboxes, each of which has a sample mail and a set of capture rules
 * that turn a mail into a lead. The page tests create a mailbox and build a Search rule with the
 * Find button, which fills the rule's prefix and postfix from the text around a typed value in the
 * sample mail. They then save the rules, make a test lead and delete the mailbox. One unit test
 * calls Leadhandler.ConvertMailToLead directly to show how Search, Static and Leadsource rules
 * fill a LeadInfo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Client.Helpers;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J65_LeadIncomingTests
    {
        /// <summary>
        /// The sample mail that both the page tests and the unit test work on; Jane Doe follows
        /// "Name: " and ends at "&lt;br&gt;".
        /// </summary>
        private const string SampleMail = "<p>Name: Jane Doe<br>Company: Jane Corp<br></p>";

        [Fact]
        public async Task J65_LeadIncoming_a_capture_rule_is_made_on_the_sample_mail_tested_and_saved_then_the_mailbox_deleted()
        {
            using var server = new ServerFixture();
            // Mailbox 1 already has the sample mail, so it can be opened; the mailbox that Add
            // Mailbox makes gets the next handle, lead1-2.
            server.ChangeStore(s => s.LeadIncomingMails.Add(new LeadIncomingMail { Id = 1, TenantId = 1, Emailhandle = "lead1-1", EmailTemplate = SampleMail }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadincoming/browse");

            Click(app, "input[value='Add Mailbox']");
            app.WaitForAssertion(() => Assert.Contains("lead1-2@mail.example", app.Find("#Grid").TextContent), Wait);
            ClickCell(app, "#Grid", "lead1-1@mail.example");
            // The opened mailbox shows an inbox address that differs from the address listed in
            // the grid.
            app.WaitForAssertion(() => Assert.Contains("E-mail is: lead1-1@mail.inbox.example", app.Markup), Wait);

            await ClickAndWaitAsync(app, "input[value='Add']");
            // Combobox 0 is the capture key and combobox 1 the command; the value goes into the
            // first plain input.
            Change(app, ".e-dialog input[role='combobox']", "contactname", 0);
            Change(app, ".e-dialog input[role='combobox']", "Search", 1);
            Change(app, ".e-dialog input.e-input:not([role])", "Jane Doe", 0);
            Click(app, ".e-dialog input[value='Find']");
            // In "<p>Name: Jane Doe<br>", Find takes the four characters before Jane Doe, so the
            // prefix is "me: ".
            app.WaitForAssertion(() => Assert.Equal("me: ", app.FindAll(".e-dialog input.e-input:not([role])")[1].GetAttribute("value")), Wait);
            Click(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("Jane Doe", app.Find("#Grid").TextContent), Wait);
            // Once the rule dialog has closed, only the page's own Save remains, so the next click
            // saves the mailbox and not the dialog.
            app.WaitForAssertion(() => Assert.Single(app.FindAll("input[value='Save']")), Wait);
            Click(app, "input[value='Save']");
            // The store is polled until the rules, stored as JSON, hold the prefix and the "<br>"
            // postfix that Find produced.
            StoreWait.Until(() => Assert.Contains("\"prefix\":\"me: \",\"postfix\":\"<br>\"", server.ReadStore(s => s.LeadIncomingMails.Find(1).CaptureCommands)));

            await ClickAndWaitAsync(app, "input[value='Test']");
            // The test screen shows each captured value in the cell next to its label.
            app.WaitForAssertion(() => Assert.Equal("Jane Doe", app.FindAll("td").First(td => td.TextContent.Trim() == "Contact Name:").NextElementSibling.TextContent), Wait);
            Click(app, "input[value='Create Test Lead']");
            // A test lead is stored with " - test" after the captured contact name.
            StoreWait.Until(() => Assert.Equal("Jane Doe - test", server.ReadStore(s => s.Leads.Single().contactname)));
            app.WaitForAssertion(() => Assert.Contains("Lead created", app.Find(".e-dlg-container").TextContent), Wait);
            Click(app, ".e-dlg-container .btn-primary");

            Click(app, "input[value='Delete']");
            Click(app, ".e-dlg-container .btn-primary");
            // After the delete, only the mailbox made by Add Mailbox is left.
            StoreWait.Until(() => Assert.Equal(new[] { 2 }, server.ReadStore(s => s.LeadIncomingMails.Select(m => m.Id).ToArray())));
        }

        [Fact]
        public async Task J65_LeadIncoming_a_mailbox_without_sample_mail_does_not_open()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadincoming/browse");

            Click(app, "input[value='Add Mailbox']");
            ClickCell(app, "#Grid", "lead1-1@mail.example");

            // The mailbox is listed, but with no sample mail the page asks for one instead of
            // opening it.
            app.WaitForAssertion(() => Assert.Contains("No E-mail template found. Forward an E-mail to lead1-1@mail.example and try again.", app.Markup), Wait);
        }

        [Fact]
        public void J65_Capture_rules_take_the_text_between_prefix_and_postfix_and_the_fixed_values()
        {
            var rules = new List<CaptureCommand>
            {
                new CaptureCommand { capturekey = "firstname", command = "Search", prefix = "me: ", postfix = " " },
                new CaptureCommand { capturekey = "lastname", command = "Search", prefix = "Jane ", postfix = "<br>" },
                new CaptureCommand { capturekey = "companyname", command = "Search", prefix = "<p>", postfix = "<br>", value = "kept" },
                new CaptureCommand { capturekey = "notes", command = "Static", value = "From the web form" },
                new CaptureCommand { capturekey = "owner", command = "Leadsource", value = "ignored" },
                new CaptureCommand { capturekey = "leadsource", command = "Leadsource", value = "Web" }
            };

            // Traced on the sample: firstname takes Jane, between "me: " and the next space, and
            // lastname takes Doe, between "Jane " and "<br>". The test expects the two joined as
            // contactname. companyname takes everything from "<p>" to the first "<br>" and ignores
            // its value "kept".
            LeadInfo lead = Leadhandler.ConvertMailToLead(rules, SampleMail);

            Assert.Equal("Jane Doe", lead.contactname);
            // A prefix at the very start of the mail is found like any other.
            Assert.Equal("Name: Jane Doe", lead.companyname);
            Assert.Equal("From the web form", lead.notes);
            // A Leadsource command does not fill owner, which stays null even though a value is
            // given.
            Assert.Null(lead.owner);
            Assert.Equal("Web", lead.leadsource);
        }

        [Fact]
        public async Task J65_LeadIncoming_find_on_a_value_at_the_end_of_a_plain_text_mail_takes_the_rest_as_postfix()
        {
            using var server = new ServerFixture();
            // The value sits at the end of a plain text mail, followed only by the newline.
            server.ChangeStore(s => s.LeadIncomingMails.Add(new LeadIncomingMail { Id = 1, TenantId = 1, Emailhandle = "lead1-1", EmailTemplate = "Name: Jane Doe\n" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("leadincoming/edit/1");
            app.WaitForAssertion(() => Assert.Contains("E-mail is: lead1-1@mail.inbox.example", app.Markup), Wait);

            await ClickAndWaitAsync(app, "input[value='Add']");
            Change(app, ".e-dialog input[role='combobox']", "contactname", 0);
            Change(app, ".e-dialog input[role='combobox']", "Search", 1);
            Change(app, ".e-dialog input.e-input:not([role])", "Jane Doe", 0);
            Click(app, ".e-dialog input[value='Find']");

            app.WaitForAssertion(() => Assert.Equal("me: ", app.FindAll(".e-dialog input.e-input:not([role])")[1].GetAttribute("value")), Wait);
            // With nothing after the value but the newline, that newline becomes the postfix;
            // input 1 holds the prefix and input 2 the postfix.
            Assert.Equal("\n", app.FindAll(".e-dialog input.e-input:not([role])")[2].GetAttribute("value"));
        }
    }
}
