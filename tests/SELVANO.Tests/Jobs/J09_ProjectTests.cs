/*
 * End-to-end tests of the project pages and their participant (ProjectPart) grid. Each test runs
 * on its own ServerFixture and signed-in ClientContext. Each one seeds projects, companies, roles
 * and phases, opens a route, and reads the page back through two helpers: Participants flattens
 * the participant grid into one string per row, and Additional returns the text of the
 * custom-field card. Forms are submitted with the form element's SubmitAsync instead of a button
 * click, and waits on the project view are tripled while it reads its data.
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
    public class J09_ProjectTests
    {
        /// <summary>
        /// Adds a project from the browse page. The store must then hold the project, with the
        /// signed-in employee as KAM, and a ProjectUdef row for it.
        /// </summary>
        [Fact]
        public async Task J09_Projects_add_a_project_from_the_browse_page()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("project/browse");

            Click(app, "button.btn-primary", "Add Project");
            // The new-project form is ready once one of its inputs holds the signed-in employee's
            // full name as the default.
            app.WaitForAssertion(() => Assert.Contains(app.FindAll("input"), i => i.GetAttribute("value") == "Kim Berg"), Wait);
            Change(app, "input#name", "Alpha build");
            // The pickers hold forms of their own, so the page's Save is found outside its form by the test's
            // HTML parser (a browser keeps it inside): the form is submitted as Save does.
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            // The h4 heading showing the new name means the project view opened after the save.
            app.WaitForAssertion(() => Assert.Contains("Alpha build", app.Find("h4").TextContent), Wait);
            Project project = server.ReadStore(s => s.Projects.Single());
            Assert.Equal("Alpha build", project.Name);
            Assert.Equal(server.ReadStore(s => s.Employees.Single(e => e.FullName == "Kim Berg").ID), project.KAM);
            // A ProjectUdef row with the new project's ID shows that the save also created its
            // custom-field row.
            Assert.True(server.ReadStore(s => s.ProjectUdefs.Any(u => u.ProjectId == project.ID)));
        }

        [Fact]
        public async Task J09_Projects_participants_show_their_role_and_phase_and_a_new_phase_is_stored()
        {
            using var server = new ServerFixture();
            // The other project holds a participant that must not show, and the customer company
            // takes part in both projects.
            Guid project = Guid.NewGuid(), other = Guid.NewGuid(), customer = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.ProjectPartRoles.AddRange(new ProjectPartRole { ID = 1, RoleName = "Supplier" }, new ProjectPartRole { ID = 2, RoleName = "Customer" });
                s.ProjectPartPhases.AddRange(new ProjectPartPhase { ID = 1, Phase = "Design" }, new ProjectPartPhase { ID = 2, Phase = "Delivery" });
                s.Companies.AddRange(new Company { ID = Guid.NewGuid(), Name = "Havn Consult" }, new Company { ID = customer, Name = "Nordlys ApS" });
                s.Projects.AddRange(new Project { ID = project, Name = "Alpha build" }, new Project { ID = other, Name = "Beta rollout" });
                // The second participant's company ID is taken from Companies.Local, which holds
                // the entities added earlier in this same ChangeStore call.
                s.ProjectParts.AddRange(
                    new ProjectPart { ID = Guid.NewGuid(), Project = project, Company = customer, Role = 2, Phase = 1 },
                    new ProjectPart { ID = Guid.NewGuid(), Project = project, Company = s.Companies.Local.First(c => c.Name == "Havn Consult").ID, Role = 1, Phase = 2 },
                    new ProjectPart { ID = Guid.NewGuid(), Project = other, Company = customer, Role = 1, Phase = 1 });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("project/view/" + project);

            // Only this project's participants, by role, each with its role and phase by name. The frame reads
            // about ten routes one after another, so it is given longer on a loaded machine.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Havn Consult Supplier Delivery", "Nordlys ApS Customer Design" }, Participants(app)), Wait * 3);

            ClickCell(app, "#participant-tab-pane", "Nordlys ApS");
            app.WaitForAssertion(() => Assert.Contains(app.FindAll("input"), i => i.GetAttribute("value") == "Nordlys ApS"), Wait);
            // index: 1 picks the second combo box in the form. Typing Delivery there must store
            // phase 2, as the last assertion checks.
            Change(app, ".e-combobox input", "Delivery", index: 1);
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            app.WaitForAssertion(() => Assert.Contains("Nordlys ApS Customer Delivery", Participants(app)), Wait * 3);
            // Delivery was seeded as phase ID 2, so the stored Phase must now be 2.
            Assert.Equal(2, server.ReadStore(s => s.ProjectParts.Single(p => p.Project == project && p.Company == customer).Phase));
        }

        /// <summary>
        /// Adds two participants through the project view, then goes back to the list. The project
        /// must show there with no render error, and both participants must be stored with their
        /// companies.
        /// </summary>
        [Fact]
        public async Task J09_Projects_two_participants_added_through_the_view_and_back_to_the_project_list()
        {
            using var server = new ServerFixture();
            CompanySteps.AddCompany(server, "Nordlys ApS");
            CompanySteps.AddCompany(server, "Havn Consult");
            Guid project = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Projects.Add(new Project { ID = project, Name = "Alpha build" });
                // The project gets a custom-field row, like one made through the add page.
                s.ProjectUdefs.Add(new ProjectUdef { ProjectId = project });
            });
            await using ClientContext client = await SignInAsync(server);
            AppData appData = client.Services.GetRequiredService<AppData>();
            NavigationManager navigation = client.Services.GetRequiredService<NavigationManager>();
            IRenderedComponent<App> app = client.OpenPage("project/browse");

            ClickCell(app, "#GridProjectBrowse", "Alpha build");
            foreach (string company in new[] { "Nordlys ApS", "Havn Consult" })
            {
                // The frame hands a new participant its project once it has read it (an Add before that hands an empty
                // one, a race of its own left as it is): then the view is opened again and Add clicked again.
                Click(app, "#participant-tab-pane button", "Add ProjectPart");
                while (appData.crmContext.project.ID != project)
                {
                    await app.InvokeAsync(() => navigation.NavigateTo("project/view/" + project));
                    app.WaitForAssertion(() => app.Find("#participant-tab-pane table"), Wait);
                    Click(app, "#participant-tab-pane button", "Add ProjectPart");
                }
                // The form's heading naming the project confirms the new participant belongs to
                // it.
                app.WaitForAssertion(() => Assert.Contains("Alpha build", app.Find("h4").TextContent), Wait);
                // The arrow button of the company field opens the picker dialog, and the company
                // is chosen by clicking its row.
                Click(app, "#companyField .btn-arrow");
                ClickCell(app, "#addNewCCModal", company);
                await app.InvokeAsync(() => app.Find("form").SubmitAsync());
                // StartsWith is used because each row also holds role and phase text after the
                // company.
                app.WaitForAssertion(() => Assert.Contains(Participants(app), p => p.StartsWith(company)), Wait * 3);
            }

            // Back in the list the project was opened from: it shows the project, and binding its rows raises no
            // error (adding a participant kept the project in the shared context, but not its row).
            await app.InvokeAsync(() => navigation.NavigateTo("project/browse"));
            app.WaitForAssertion(() => Assert.Contains("Alpha build", app.Find("#GridProjectBrowse tbody").TextContent), Wait);
            // UnhandledException completes if the renderer meets an unhandled exception. Waiting
            // two seconds and then asserting null fails the test if one occurred, and passes if
            // the task is still pending.
            Assert.Null(client.Renderer.UnhandledException.Wait(TimeSpan.FromSeconds(2)) ? client.Renderer.UnhandledException.Result : null);
            // Company != null counts only participants that got a company.
            Assert.Equal(2, server.ReadStore(s => s.ProjectParts.Count(p => p.Project == project && p.Company != null)));
        }

        /// <summary>
        /// Seeds one participant, then stores a second directly while the view is open. Refresh
        /// must read the participants again and show both with the company name.
        /// </summary>
        [Fact]
        public async Task J09_Projects_participants_keep_their_company_after_a_refresh()
        {
            using var server = new ServerFixture();
            Guid project = Guid.NewGuid(), customer = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.Add(new Company { ID = customer, Name = "Nordlys ApS" });
                s.Projects.Add(new Project { ID = project, Name = "Alpha build" });
                s.ProjectParts.Add(new ProjectPart { ID = Guid.NewGuid(), Project = project, Company = customer });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("project/view/" + project);
            app.WaitForAssertion(() => Assert.Equal(new[] { "Nordlys ApS" }, Participants(app)), Wait * 3);

            // A participant added elsewhere meanwhile; Refresh shows both, each with its company.
            server.ChangeStore(s => s.ProjectParts.Add(new ProjectPart { ID = Guid.NewGuid(), Project = project, Company = customer }));
            Click(app, "#participant-tab-pane button", "Refresh");
            app.WaitForAssertion(() => Assert.Equal(new[] { "Nordlys ApS", "Nordlys ApS" }, Participants(app)), Wait);
        }

        /// <summary>
        /// Two projects hold different String01 values for one custom field. Navigating from one
        /// view to the other must replace the card's value, not add to it.
        /// </summary>
        [Fact]
        public async Task J09_Projects_another_project_opened_from_a_project_shows_its_own_additional_values()
        {
            using var server = new ServerFixture();
            Guid alpha = Guid.NewGuid(), beta = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                // FieldPlacement "Projekt" puts the field on projects, and FieldType "String01"
                // matches the ProjectUdef column filled below.
                s.CustomFields.Add(new CustomFields { FieldID = 1, FieldName = "Site", FieldPlacement = "Projekt", FieldType = "String01" });
                s.Projects.AddRange(new Project { ID = alpha, Name = "Alpha build" }, new Project { ID = beta, Name = "Beta rollout" });
                s.ProjectUdefs.AddRange(new ProjectUdef { ProjectId = alpha, String01 = "Aarhus" }, new ProjectUdef { ProjectId = beta, String01 = "Odense" });
            });
            await using ClientContext client = await SignInAsync(server);
            NavigationManager navigation = client.Services.GetRequiredService<NavigationManager>();
            IRenderedComponent<App> app = client.OpenPage("project/view/" + alpha);
            app.WaitForAssertion(() => Assert.Contains("Aarhus", Additional(app)), Wait);

            await app.InvokeAsync(() => navigation.NavigateTo("project/view/" + beta));
            // Waiting for the second project's heading first ensures it has loaded before its card
            // is read.
            app.WaitForAssertion(() => Assert.Contains("Beta rollout", app.Find("h4").TextContent), Wait);
            app.WaitForAssertion(() => Assert.Contains("Odense", Additional(app)), Wait);
            // The first project's value must be gone, not just joined by the new one.
            Assert.DoesNotContain("Aarhus", Additional(app));
        }

        [Fact]
        public async Task J09_Projects_a_new_participant_opened_without_a_project_shows_its_form()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpart/edit/new");

            // The form shows the new participant's owner, the current employee.
            app.WaitForAssertion(() => Assert.Contains(app.FindAll("input"), i => i.GetAttribute("value") == "Kim Berg"), Wait);
        }

        /// <summary>
        /// The text of the project card that shows the custom-field values.
        /// </summary>
        private static string Additional(IRenderedComponent<App> app)
        {
            // Takes the first card whose h6.card-title contains "Additional"; the ?. together with
            // == true skips cards that have no title. First throws while no such card exists, so a
            // surrounding WaitForAssertion keeps retrying.
            return app.FindAll(".card-body").First(c => c.QuerySelector("h6.card-title")?.TextContent.Contains("Additional") == true).TextContent;
        }

        /// <summary>
        /// The participant grid's rows as "company contact role phase ..." (empty cells left out).
        /// </summary>
        private static string[] Participants(IRenderedComponent<App> app)
        {
            // Joins each row's trimmed cell texts with spaces after dropping empty ones. For
            // example, cells "Nordlys ApS", "", "Customer" and "Design" give "Nordlys ApS Customer
            // Design".
            return app.FindAll("#participant-tab-pane tbody tr")
                .Select(r => string.Join(" ", r.QuerySelectorAll("td").Select(c => c.TextContent.Trim()).Where(t => t != "")))
                .ToArray();
        }
    }
}
