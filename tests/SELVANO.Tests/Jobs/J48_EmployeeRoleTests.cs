/*
 * Tests the employee-role page in one test. It runs the shared add, edit and delete flow, then
 * submits an empty form on the same page and expects a validation message.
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
    public class J48_EmployeeRoleTests
    {
        [Fact]
        public async Task J48_EmployeeRoles_add_two_edit_one_delete_one_and_refuse_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("employeerole/browse");

            await AddEditDeleteAsync(app, "input[value='AddEmployeeRole']", new[] { "Seller", "Buyer" }, "Key account");
            // The empty save runs after the flow, on the same page and data.
            await SaveEmptyAsync(app, "input[value='AddEmployeeRole']", "The RoleName field is required.");

            // Only "Key account" is stored, so the refused empty form added no role.
            Assert.Equal(new[] { "Key account" }, server.ReadStore(s => s.EmployeeRoles.Select(r => r.RoleName).ToArray()));
        }
    }
}
