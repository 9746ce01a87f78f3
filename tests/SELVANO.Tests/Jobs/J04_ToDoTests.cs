/*
 * Checks that marking activities complete in the to-do grid completes only the user's own ones.
 * The test seeds a second employee and three activities around the current time, then opens the
 * grid. It widens the filter from the user's own activities to everyone's, selects two rows and
 * runs MarkComplete from the context menu. It expects one activity to be refused with an alert and
 * the other to be stored as completed and leave the grid.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J04_ToDoTests
    {
        [Fact]
        public async Task J04_ToDo_marks_the_selected_activities_complete_and_says_how_many_are_anothers()
        {
            using var server = new ServerFixture();
            var ole = new Employee { ID = Guid.NewGuid(), FirstNames = "Ole", LastNames = "Hansen", FullName = "Ole Hansen", IsVisible = true };
            // me is the employee stored under this normalized user name, and the test treats it as
            // the signed-in user, so its activities count as mine.
            Guid me = server.ReadStore(s => s.Employees.Single(e => e.NormalizedUserName == "KIM.BERG@EXAMPLE.COM").ID);
            DateTime now = DateTime.UtcNow;
            // Dates are relative to now: Call Acme is one day overdue and Visit Beta two days
            // overdue, while Workshop is three days ahead, so a today-and-overdue filter leaves it
            // out. Only Visit Beta belongs to Ole.
            server.ChangeStore(s =>
            {
                s.Employees.Add(ole);
                s.Activities.AddRange(
                    new Activity { ID = Guid.NewGuid(), Subject = "Call Acme", Start = now.AddDays(-1), Finish = now.AddDays(-1), Owner = me, Type = 2 },
                    new Activity { ID = Guid.NewGuid(), Subject = "Visit Beta", Start = now.AddDays(-2), Finish = now.AddDays(-2), Owner = ole.ID, Type = 5 },
                    new Activity { ID = Guid.NewGuid(), Subject = "Workshop", Start = now.AddDays(3), Finish = now.AddDays(3), Owner = me, Type = 5 });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("todo/browse");

            // Today and overdue, mine: then everyone's.
            app.WaitForAssertion(() => Assert.Contains("Call Acme", app.Find("#GridToDoBrowse").TextContent), Wait);
            // This is checked only after Call Acme has appeared, so the grid has loaded and
            // Workshop's absence comes from the filter.
            Assert.DoesNotContain("Workshop", app.Find("#GridToDoBrowse").TextContent);
            Change(app, "form.dt_adv_search input[type='checkbox']", false);
            app.WaitForAssertion(() => Assert.Contains("Visit Beta", app.Find("#GridToDoBrowse").TextContent), Wait);

            // Ticks the first two row checkboxes; with Workshop filtered out, the shown activities
            // are Call Acme and Visit Beta, one owned by me and one by Ole.
            for (int row = 0; row < 2; row++)
            {
                // The lookup runs again on each pass inside InvokeAsync, because the previous
                // click may have re-rendered the grid.
                await app.InvokeAsync(() => app.FindAll("#GridToDoBrowse tbody input[type='checkbox']")[row].ClickAsync(new MouseEventArgs()));
            }
            ActivitySteps.RightClickCell(app, "#GridToDoBrowse", "Call Acme");
            Click(app, ".e-contextmenu a.dropdown-item", "MarkComplete");

            // The count is 1 because of the two selected activities only Visit Beta is Ole's, so
            // only it is refused.
            app.WaitForAssertion(() => Assert.Contains("1 notcompletedasitisnotownedbyyou.", app.Find("#alert-dialog").TextContent), Wait);
            app.WaitForAssertion(() => Assert.DoesNotContain("Call Acme", app.Find("#GridToDoBrowse").TextContent), Wait);
            // Exactly Call Acme is completed: Visit Beta was refused, and Workshop was never
            // selected.
            Assert.Equal(new[] { "Call Acme" }, server.ReadStore(s => s.Activities.Where(a => a.Completed).Select(a => a.Subject).ToArray()));
        }
    }
}
