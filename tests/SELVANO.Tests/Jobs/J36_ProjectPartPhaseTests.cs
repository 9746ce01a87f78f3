/*
 * Drives the project participant phase browse page through a signed-in client. The tests add, edit
 * and delete phases through the shared helpers and check that form validation refuses an empty
 * phase. They also check that saving a phase removed from the store after its dialog opened
 * reports the error without closing the dialog.
 */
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
    public class J36_ProjectPartPhaseTests
    {
        [Fact]
        public async Task J36_ProjectPartPhases_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartphase/browse");

            // Design and Build are added, then one becomes Detailed design and the other is
            // deleted, which leaves that single phase.
            await AddEditDeleteAsync(app, "input[value='Add Project Participant Phase']", new[] { "Design", "Build" }, "Detailed design");

            Assert.Equal(new[] { "Detailed design" }, server.ReadStore(s => s.ProjectPartPhases.Select(r => r.Phase).ToArray()));
        }

        [Fact]
        public async Task J36_ProjectPartPhases_form_refuses_an_empty_phase()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartphase/browse");

            await SaveEmptyAsync(app, "input[value='Add Project Participant Phase']", "The Phase field is required.");
            // The refusal happens on the form, so nothing reaches the store.
            Assert.Empty(server.ReadStore(s => s.ProjectPartPhases.ToArray()));
        }

        [Fact]
        public async Task J36_ProjectPartPhases_a_phase_deleted_meanwhile_shows_the_error_and_keeps_the_dialog()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.ProjectPartPhases.Add(new ProjectPartPhase { ID = 1, Phase = "Design" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("projectpartphase/browse");

            OpenRow(app, "#Grid", "Design");
            Change(app, "#name", "Detailed design");
            // Removing the row straight from the store after the dialog opened, but before the
            // submit, makes the save target a phase that no longer exists.
            server.ChangeStore(s => s.ProjectPartPhases.Remove(s.ProjectPartPhases.Find(1)));
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("404", app.Find("#message-dialog").TextContent), Wait);
            // The dialog still holds the edited name, so the typed input is not lost.
            Assert.Equal("Detailed design", app.Find("#name").GetAttribute("value"));
        }
    }
}
