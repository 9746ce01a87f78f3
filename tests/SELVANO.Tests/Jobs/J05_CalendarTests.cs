/*
 * Drives the calendar end to end: it seeds a colleague and three activities into the server store,
 * signs a client in, renders the App and navigates to the scheduler. It checks that only the
 * signed-in user's activity for today is shown. It then edits that activity's subject in the popup
 * and confirms that both the screen and the store carry the new subject.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J05_CalendarTests
    {
        [Fact]
        public async Task J05_Calendar_shows_the_weeks_activities_by_employee_and_edits_one_in_the_popup()
        {
            using var server = new ServerFixture();
            var ole = new Employee { ID = Guid.NewGuid(), FirstNames = "Ole", LastNames = "Hansen", FullName = "Ole Hansen", IsVisible = true };
            // The seeded employee with this normalized user name owns the activities expected on
            // screen.
            Guid me = server.ReadStore(s => s.Employees.Single(e => e.NormalizedUserName == "KIM.BERG@EXAMPLE.COM").ID);
            // Local midnight converted to UTC; every activity is an hour offset from it, and the
            // final lookup matches the stored Start against this same value.
            DateTime today = DateTime.Today.ToUniversalTime();
            server.ChangeStore(s =>
            {
                s.Employees.Add(ole);
                s.Activities.AddRange(
                    new Activity { ID = Guid.NewGuid(), Subject = "Status meeting", Start = today.AddHours(10), Finish = today.AddHours(11), Owner = me, Type = 5 },
                    new Activity { ID = Guid.NewGuid(), Subject = "Ole's visit", Start = today.AddHours(12), Finish = today.AddHours(13), Owner = ole.ID, Type = 5 },
                    new Activity { ID = Guid.NewGuid(), Subject = "Far ahead", Start = today.AddDays(40), Finish = today.AddDays(40).AddHours(1), Owner = me, Type = 5 });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.Render<App>();
            AppData appData = client.Services.GetRequiredService<AppData>();
            // Waits until the client's startup lists have loaded before the employee cache is
            // filled below.
            app.WaitForAssertion(() => Assert.NotNull(appData.CustomLists), Wait);
            // The colleagues the calendar offers (what api/employees/GetUsers fills the cache with).
            appData.EmployeeCache.AddRange(server.ReadStore(s => s.Employees.Where(e => e.IsVisible).Select(e => new EmployeeCacheItem { Id = e.ID.ToString(), FullName = e.FullName }).ToList()));
            await app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo("scheduler"));

            app.WaitForAssertion(() => Assert.Contains("Status meeting", app.Find("#ScheduleMain").TextContent), Wait);
            // Ole's activity is also today, so its absence shows the view is limited to one
            // employee's activities.
            Assert.DoesNotContain("Ole's visit", app.Find("#ScheduleMain").TextContent);
            // Forty days ahead lies outside the week shown.
            Assert.DoesNotContain("Far ahead", app.Find("#ScheduleMain").TextContent);

            Click(app, ".e-appointment .e-subject", "Status meeting");
            app.WaitForAssertion(() => Assert.Equal("Status meeting", app.Find(".e-dialog #name").GetAttribute("value")), Wait);
            Change(app, ".e-dialog #name", "Status meeting (moved)");
            await ClickAndWaitAsync(app, ".e-dialog input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("Status meeting (moved)", app.Find("#ScheduleMain").TextContent), Wait);
            // Found by owner, type and start rather than by subject, since the subject is what the
            // edit changed.
            Assert.Equal("Status meeting (moved)", server.ReadStore(s => s.Activities.Single(a => a.Owner == me && a.Type == 5 && a.Start == today.AddHours(10)).Subject));
        }
    }
}
