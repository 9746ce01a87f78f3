/*
 * Seeds one sidebar menu keyed by Kim and one for a second employee. It resets the sidebar from
 * its setup page and confirms, then checks that only the second employee's menu row remains.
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
    public class J61_SidebarTests
    {
        [Fact]
        public async Task J61_Sidebar_reset_removes_the_users_own_menu()
        {
            using var server = new ServerFixture();
            Guid other = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = other, FirstNames = "Anna", LastNames = "Holm" });
                // Both rows hold an empty JSON array and differ only in owner, which is what the
                // reset must tell apart.
                s.Sidebars.Add(new Sidebar { Employee = Kim, MenuList = "[]" });
                s.Sidebars.Add(new Sidebar { Employee = other, MenuList = "[]" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("SidebarSetup");

            Click(app, "button", "Reset sidebar");
            Click(app, ".e-dlg-container .btn-primary");
            // The confirmation dialog is replaced by the reset message once the deletion has run.
            app.WaitForAssertion(() => Assert.Contains("Sidebar has been reset", app.Find(".e-dlg-container").TextContent), Wait);
            // The surviving row shows that reset deletes by owner rather than clearing the table.
            Assert.Equal(new[] { other }, server.ReadStore(s => s.Sidebars.Select(b => b.Employee).ToArray()));
        }
    }
}
