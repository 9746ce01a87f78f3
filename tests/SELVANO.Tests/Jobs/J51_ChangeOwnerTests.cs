/*
 * Drives the change owner page, where one employee's open activities are moved to another
 * employee. Each test seeds a target employee and activities owned by Kim, picks the two employees
 * in the page's two pickers and reads the summary text. The first test presses transfer and checks
 * the owners in the store. The second checks that the count still appears when the target is
 * picked first.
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
    public class J51_ChangeOwnerTests
    {
        [Fact]
        public async Task J51_ChangeOwner_shows_the_counts_and_moves_the_open_activities()
        {
            using var server = new ServerFixture();
            Guid anna = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = anna, FirstNames = "Anna", LastNames = "Holm", IsVisible = true });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Call", Owner = Kim });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Visit", Owner = Kim });
                // Completed activities are not counted as open, so of these three the page must
                // report 2 and leave Done with Kim.
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Done", Owner = Kim, Completed = true });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("employee/changeowner");

            // Picker 0 holds the employee giving up activities and picker 1 the employee receiving
            // them, as the summary text shows.
            PickEmployee(app, 0, "Kim Berg");
            PickEmployee(app, 1, "Anna Holm");
            app.WaitForAssertion(() => Assert.Contains("Transfer 2 open aktivities from Kim Berg to Anna Holm", app.Find(".content-wrapper").TextContent), Wait);

            // The first button in the card right after the divider starts the transfer.
            ClickAt(app, "hr.custom-divider + div.card button", 0);
            app.WaitForAssertion(() => Assert.Contains("Transfer 0 open aktivities from Kim Berg to Anna Holm", app.Find(".content-wrapper").TextContent), Wait);
            // Ordered by subject and paired with each owner's first name, this shows that Call and
            // Visit moved to Anna while Done stayed with Kim.
            Assert.Equal(new[] { "Call Anna", "Done Kim", "Visit Anna" },
                server.ReadStore(s => s.Activities.OrderBy(a => a.Subject).Select(a => a.Subject + " " + a.OwnerNavigation.FirstNames).ToArray()));
        }

        [Fact]
        public async Task J51_ChangeOwner_shows_the_counts_when_the_target_is_picked_first()
        {
            using var server = new ServerFixture();
            Guid anna = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = anna, FirstNames = "Anna", LastNames = "Holm", IsVisible = true });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Call", Owner = Kim });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("employee/changeowner");

            // Picking in the reverse order must still produce the count once both employees are
            // chosen.
            PickEmployee(app, 1, "Anna Holm");
            PickEmployee(app, 0, "Kim Berg");
            app.WaitForAssertion(() => Assert.Contains("Transfer 1 open aktivities from Kim Berg to Anna Holm", app.Find(".content-wrapper").TextContent), Wait);
        }
    }
}
