/*
 * Tests the employee browse page against seeded data. A hidden employee, Ole Dam, and a company
 * whose KAM is Kim are added before sign-in. The test adds Anna Holm and checks that Ole appears
 * only after showing former employees. It then expects the delete of Kim, who owns a company, to
 * be refused.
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
using static SELVANO.Tests.Support.OrganisationSteps;

namespace SELVANO.Tests.Jobs
{
    public class J47_EmployeeTests
    {
        [Fact]
        public async Task J47_Employees_add_one_show_former_ones_and_keep_one_who_owns_data()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                // IsVisible false makes Ole a former employee, who is hidden from the default
                // list.
                s.Employees.Add(new Employee { ID = Guid.NewGuid(), FirstNames = "Ole", LastNames = "Dam", IsVisible = false });
                // Kim comes from OrganisationSteps. Making Kim the KAM of Acme gives Kim owned
                // data.
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme", KAM = Kim });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("employee/browse");

            await ClickAndWaitAsync(app, "input[value='AddEmployee']");
            Change(app, "#fname", "Anna");
            Change(app, "#lname", "Holm");
            Change(app, "#mail1", "anna.holm@example.com");
            // Ticks the dialog's second checkbox, the one at index 1.
            Change(app, ".e-dialog input[type='checkbox']", true, 1);
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Anna Holm", app.Find("#GridEmployeeBrowse").TextContent), Wait);
            // Checked right after the add, while the grid still shows only current employees.
            Assert.DoesNotContain("Ole Dam", app.Find("#GridEmployeeBrowse").TextContent);

            Click(app, "input[value='Show former employees']");
            app.WaitForAssertion(() => Assert.Contains("Ole Dam", app.Find("#GridEmployeeBrowse").TextContent), Wait);

            // Kim is the KAM of a company: the delete is refused and names the area.
            ClickCell(app, "#GridEmployeeBrowse", "Kim Berg");
            app.WaitForAssertion(() => Assert.Equal("Kim", app.Find("#fname").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            app.WaitForAssertion(() => Assert.Contains("'Kim' owns data the following places (Companies) and cannot be deleted.", app.Find(".e-dlg-container").TextContent), Wait);
            // Three employees, Ole, Kim and the new Anna, are still stored, so the refused delete
            // removed nothing.
            Assert.Equal(3, server.ReadStore(s => s.Employees.Count()));
        }
    }
}
