/*
 * Seeds one employee who is a user, along with a sync state that holds an error, then opens the
 * sync status page and drives its edit dialog from the grid. The save must write the use flag, the
 * mailbox user and a cleared reset flag to that employee's settings row. The reset must then set
 * the reset flag and empty every sync state.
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
    public class J69_ExchangeSyncStatusTests
    {
        [Fact]
        public async Task J69_ExchangeSyncStatus_a_users_sync_settings_are_edited_then_reset()
        {
            using var server = new ServerFixture();
            Guid ola = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = ola, FirstNames = "Ola", LastNames = "Nord", FullName = "Ola Nord", IsUser = true });
                s.SyncStates.Add(new SyncState { Employee = ola, Inbox = "token-1", LastError = "Mailbox not found" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/exchangesyncstatus");

            ClickCell(app, ".sf-grid", "Ola Nord");
            // The error may arrive as the textarea's value attribute or as its text, so the
            // attribute is read first and the text content is the fallback.
            app.WaitForAssertion(() => Assert.Contains("Mailbox not found", app.Find(".e-dialog textarea").GetAttribute("value") ?? app.Find(".e-dialog textarea").TextContent), Wait);
            Change(app, ".e-dialog input[type='checkbox']", true, 0);
            Change(app, ".e-dialog input.e-input", "ola@contoso.example", 0);
            await ClickAndWaitAsync(app, ".e-dialog input[value='Save']");
            // The three settings are joined into one string so that a single assertion checks them
            // all, and Single also fails if the save left no row or more than one.
            StoreWait.Until(() => Assert.Equal("True ola@contoso.example False", server.ReadStore(s =>
                s.SettingsEmployees.Where(e => e.Employee == ola).Select(e => e.ExchangeUse + " " + e.ExchangeUser + " " + e.ExchangeReset).Single())));

            ClickCell(app, ".sf-grid", "Ola Nord");
            Click(app, ".e-dialog input[value='Reset']");
            StoreWait.Until(() => Assert.True(server.ReadStore(s => s.SettingsEmployees.Find(ola).ExchangeReset)));
            // This check runs without a wait because the wait above has already seen the reset
            // reach the store.
            Assert.Empty(server.ReadStore(s => s.SyncStates.ToArray()));
        }
    }
}
