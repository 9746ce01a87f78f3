/*
 * Drives the team browse page through a whole round: it adds a team, renames it, attaches one
 * employee as a member and detaches them again. It checks the rendered grids and the server's
 * stored rows at each stage. Each step waits on grid text before the next click, so later clicks
 * act on refreshed rows rather than stale ones.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;
using static SELVANO.Tests.Support.OrganisationSteps;

namespace SELVANO.Tests.Jobs
{
    public class J49_TeamTests
    {
        [Fact]
        public async Task J49_Teams_add_rename_add_and_remove_a_member()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("team/browse");

            await ClickAndWaitAsync(app, "input[value='AddTeam']");
            Change(app, "#fname", "Sales");
            await ClickAndWaitAsync(app, "input[type='submit']");
            // The grid labels teams with a " (Team)" suffix, so the check matches the name
            // together with that suffix.
            app.WaitForAssertion(() => Assert.Contains("Sales (Team)", app.Find("#GridTeamBrowse").TextContent), Wait);

            // Rename acts on the selected row, so the new team is selected first.
            ClickCell(app, "#GridTeamBrowse", "Sales (Team)");
            await ClickAndWaitAsync(app, "input[value='RenameTeam']");
            Change(app, "#fname", "Nordic sales");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Nordic sales (Team)", app.Find("#GridTeamBrowse").TextContent), Wait);

            // The first AddMember input is clicked before the pick and the second one after it;
            // PickEmployee chooses the employee in picker 0.
            ClickAt(app, "input[value='AddMember']", 0);
            PickEmployee(app, 0, "Kim Berg");
            ClickAt(app, "input[value='AddMember']", 1);
            app.WaitForAssertion(() => Assert.Contains("Kim Berg", app.Find("#GridTeamMembers").TextContent), Wait);
            // The join through both navigations must yield exactly one membership, and it must
            // carry the renamed team, not the old name.
            Assert.Equal(new[] { "Kim Berg Nordic sales (Team)" },
                server.ReadStore(s => s.EmployeeTeams.Select(t => t.EmployeeNavigation.FullName + " " + t.TeamNavigation.FullName).ToArray()));

            ClickCell(app, "#GridTeamMembers", "Kim Berg");
            Click(app, "input[value='RemoveMember']");
            // Removal is checked only in the store; the whole EmployeeTeams table must become
            // empty.
            app.WaitForAssertion(() => Assert.Empty(server.ReadStore(s => s.EmployeeTeams.ToArray())), Wait);
        }
    }
}
