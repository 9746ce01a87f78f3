/*
 * Runs the exclusion list page end to end. Two addresses are added through the dialog. One is
 * edited, after an empty address has first been refused by validation. The other is deleted
 * through a confirmation, so the store finally holds only the edited address.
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
    public class J70_ExchangeExcludeTests
    {
        [Fact]
        public async Task J70_ExchangeExclude_add_two_edit_one_delete_one_and_an_empty_address_is_refused()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/exchangeexclude");

            foreach (string mail in new[] { "noreply@example.com", "news@example.com" })
            {
                await ClickAndWaitAsync(app, "input[value='Add e-mail']");
                Change(app, "#email", mail);
                await ClickAndWaitAsync(app, ".e-dialog input[value='Save']");
                app.WaitForAssertion(() => Assert.Contains(mail, app.Find("#Grid").TextContent), Wait);
            }

            // Clicking the row opens the dialog already filled, which the next wait confirms
            // before the field is changed.
            ClickCell(app, "#Grid", "news@example.com");
            app.WaitForAssertion(() => Assert.Equal("news@example.com", app.Find("#email").GetAttribute("value")), Wait);
            Change(app, "#email", "");
            // The save is not awaited, because the check that follows expects the dialog to stay
            // open and show the required-field message.
            Click(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("The Mail field is required.", app.Find(".e-dialog").TextContent), Wait);
            Change(app, "#email", "newsletter@example.com");
            await ClickAndWaitAsync(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("newsletter@example.com", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "noreply@example.com");
            app.WaitForAssertion(() => Assert.Equal("noreply@example.com", app.Find("#email").GetAttribute("value")), Wait);
            Click(app, ".e-dialog input[value='Delete']");
            // Delete is followed by a click on the confirmation dialog's primary button before the
            // store is checked.
            Click(app, ".e-dlg-container .btn-primary");
            // Exactly one address is left, which shows that the edit replaced the old address
            // rather than adding a third.
            StoreWait.Until(() => Assert.Equal(new[] { "newsletter@example.com" }, server.ReadStore(s => s.SyncKillLists.Select(k => k.Mail).ToArray())));
        }
    }
}
