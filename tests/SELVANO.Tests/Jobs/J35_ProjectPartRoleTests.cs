/*
 * Tests the project-participant-role page. One test runs the shared add, edit and delete flow. The
 * other expects an empty role name to be refused, with nothing stored.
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
    public class J35_ProjectPartRoleTests
    {
        [Fact]
        public async Task J35_ProjectPartRoles_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartrole/browse");

            // This page's grid is found with .sf-grid, so that selector is passed as grid. The add
            // button is matched by its full label.
            await AddEditDeleteAsync(app, "input[value='Add Project Participant Role']", new[] { "Architect", "Tester" }, "Lead architect", grid: ".sf-grid");

            Assert.Equal(new[] { "Lead architect" }, server.ReadStore(s => s.ProjectPartRoles.Select(r => r.RoleName).ToArray()));
        }

        [Fact]
        public async Task J35_ProjectPartRoles_form_refuses_an_empty_role_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartrole/browse");

            // The message names the RoleName field.
            await SaveEmptyAsync(app, "input[value='Add Project Participant Role']", "The RoleName field is required.");
            // An empty store shows the refused save wrote no role.
            Assert.Empty(server.ReadStore(s => s.ProjectPartRoles.ToArray()));
        }
    }
}
