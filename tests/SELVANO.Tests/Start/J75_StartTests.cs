/*
 * Renders the whole client App with bUnit against an in-process server, signed in through
 * ClientContext. It checks the start-up: AppData filled from server data, the sidebar and home
 * page shown, the path for a user without the User role, and the shared confirm dialog. Each test
 * creates its own ServerFixture. Start-up loads data asynchronously, so the tests wait on AppData
 * or markup with WaitForAssertion.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BlazorDialog;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;

namespace SELVANO.Tests.Start
{
    public class J75_StartTests
    {
        /// <summary>
        /// WaitForAssertion re-checks after each render until the assertion passes or this time
        /// runs out.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public async Task J75_Start_signs_in_fills_AppData_from_the_server_and_shows_the_home_page()
        {
            using var server = new ServerFixture();
            server.ChangeStore(store =>
            {
                // On the first sequence format, quote numbering and project editing are turned on
                // while project numbering stays off; the UseSequence assertions below expect
                // AppData to show exactly that.
                SequenceFormat format = store.SequenceFormats.First();
                format.UseQuoteNumber = true;
                format.ProjectAllowEdit = true;
            });
            await using ClientContext client = await ClientContext.SignInAsync(server);

            IRenderedComponent<App> app = client.Render<App>();

            AppData appData = client.Services.GetRequiredService<AppData>();
            // A non-null CustomLists is taken as the sign that start-up has loaded its data.
            app.WaitForAssertion(() => Assert.NotNull(appData.CustomLists), Wait);
            var store = server.ReadStore(s => new
            {
                User = s.AspNetUsers.Single(u => u.UserName == "kim.berg@example.com"),
                Employee = s.Employees.Single(e => e.NormalizedUserName == "KIM.BERG@EXAMPLE.COM"),
                Currencies = s.Currencies.Count(),
                Modules = s.Modules.Count(),
                Lists = s.CustomLists.Count()
            });
            Assert.Equal(store.Employee.ID, appData.CurrentEmployee.ID);
            Assert.Equal(store.User.Id, appData.CurrentAspNetUserId);
            Assert.Equal("kim.berg@example.com", appData.CurrentUserName);
            Assert.True(appData.UseSequence.UseInQuote);
            Assert.False(appData.UseSequence.UseInProject);
            Assert.True(appData.UseSequence.AllowEditProjectSeq);
            Assert.Equal(store.Currencies, appData.CurrencyCache.Length);
            Assert.NotNull(appData.SettingsGlobalCache);
            Assert.Equal(store.Modules, appData.crmmodules.Length);
            // AppData holds one list more than the store: a list named Employee is appended at the
            // end.
            Assert.Equal(store.Lists + 1, appData.CustomLists.Count);
            Assert.Equal("Employee", appData.CustomLists.Last().ListName);

            app.WaitForAssertion(() => Assert.NotNull(app.Find("nav.app-sidebar a[href='company/browse']")), Wait);
            Assert.NotNull(app.Find(".app-main ul.home-links"));
        }

        [Fact]
        public async Task J75_Start_a_user_without_the_User_role_gets_no_valid_roles()
        {
            const string name = "no.role@example.com";
            // With overrides the configured user name, so sign-in uses a user who has an employee
            // row and no role.
            using var server = new ServerFixture().With("SignIn:UserName", name);
            server.ChangeStore(store =>
            {
                store.AspNetUsers.Add(new AspNetUser { Id = Guid.NewGuid().ToString(), UserName = name, Email = name });
                store.Employees.Add(new Employee { ID = Guid.NewGuid(), FirstNames = "No", LastNames = "Role", FullName = "No Role", Mail1 = name, NormalizedUserName = name.ToUpperInvariant() });
            });
            await using ClientContext client = await ClientContext.SignInAsync(server);

            IRenderedComponent<App> app = client.Render<App>();

            AppData appData = client.Services.GetRequiredService<AppData>();
            app.WaitForAssertion(() => Assert.NotNull(appData.CurrentEmployee), Wait);
            // Without the role, the user name and AspNetUser id stay empty strings and no lists
            // are loaded, even though the current employee is set.
            Assert.Equal("", appData.CurrentUserName);
            Assert.Equal("", appData.CurrentAspNetUserId);
            Assert.Null(appData.CustomLists);
            app.WaitForAssertion(() => Assert.Contains("no valid role", app.Markup), Wait);
            Assert.Empty(app.FindAll(".home-links"));
        }

        [Fact]
        public async Task App_confirm_dialog_shows_text_and_title_and_answers_the_button()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await ClientContext.SignInAsync(server);
            IRenderedComponent<App> app = client.Render<App>();
            IBlazorDialogService dialogs = client.Services.GetRequiredService<IBlazorDialogService>();

            // Text and title travel in one string split at ';': the text comes first, then the
            // title.
            Task<string> answer = app.InvokeAsync(() => dialogs.ShowDialog<string>("confirm-dialog", "Delete the row?;Warning"));

            app.WaitForAssertion(() => Assert.Equal("Warning", app.Find("#confirm-dialog h4").TextContent), Wait);
            Assert.Equal("Delete the row?", app.Find("#confirm-dialog p").TextContent);
            ClientContext.Click(app, "#confirm-dialog .btn-primary");
            // The primary button answers "ok" and removes the dialog from the markup.
            Assert.Equal("ok", await answer);
            Assert.Empty(app.FindAll("#confirm-dialog"));
        }
    }
}
