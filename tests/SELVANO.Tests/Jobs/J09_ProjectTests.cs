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
    public class J09_ProjectTests
    {
        [Fact]
        public async Task J09_Projects_add_a_project_from_the_browse_page()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("project/browse");

            Click(app, "button.btn-primary", "Add Project");
            app.WaitForAssertion(() => Assert.Contains(app.FindAll("input"), i => i.GetAttribute("value") == "Kim Berg"), Wait);
            Change(app, "input#name", "Alpha build");
            // The pickers hold forms of their own, so the page's Save is found outside its form by the test's
            // HTML parser (a browser keeps it inside): the form is submitted as Save does.
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            app.WaitForAssertion(() => Assert.Contains("Alpha build", app.Find("h4").TextContent), Wait);
            Project project = server.ReadStore(s => s.Projects.Single());
            Assert.Equal("Alpha build", project.Name);
            Assert.Equal(server.ReadStore(s => s.Employees.Single(e => e.FullName == "Kim Berg").ID), project.KAM);
            Assert.True(server.ReadStore(s => s.ProjectUdefs.Any(u => u.ProjectId == project.ID)));
        }

        [Fact]
        public async Task J09_Projects_participants_show_their_role_and_phase_and_a_new_phase_is_stored()
        {
            using var server = new ServerFixture();
            Guid project = Guid.NewGuid(), other = Guid.NewGuid(), customer = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.ProjectPartRoles.AddRange(new ProjectPartRole { ID = 1, RoleName = "Supplier" }, new ProjectPartRole { ID = 2, RoleName = "Customer" });
                s.ProjectPartPhases.AddRange(new ProjectPartPhase { ID = 1, Phase = "Design" }, new ProjectPartPhase { ID = 2, Phase = "Delivery" });
                s.Companies.AddRange(new Company { ID = Guid.NewGuid(), Name = "Havn Consult" }, new Company { ID = customer, Name = "Nordlys ApS" });
                s.Projects.AddRange(new Project { ID = project, Name = "Alpha build" }, new Project { ID = other, Name = "Beta rollout" });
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
            Change(app, ".e-combobox input", "Delivery", index: 1);
            await app.InvokeAsync(() => app.Find("form").SubmitAsync());

            app.WaitForAssertion(() => Assert.Contains("Nordlys ApS Customer Delivery", Participants(app)), Wait * 3);
            Assert.Equal(2, server.ReadStore(s => s.ProjectParts.Single(p => p.Project == project && p.Company == customer).Phase));
        }

        /// <summary>
        /// The participant grid's rows as "company contact role phase ..." (empty cells left out).
        /// </summary>
        private static string[] Participants(IRenderedComponent<App> app)
        {
            return app.FindAll("#participant-tab-pane tbody tr")
                .Select(r => string.Join(" ", r.QuerySelectorAll("td").Select(c => c.TextContent.Trim()).Where(t => t != "")))
                .ToArray();
        }
    }
}
