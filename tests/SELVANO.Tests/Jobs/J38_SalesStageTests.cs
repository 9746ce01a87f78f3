/*
 * Tests the sales-stage page. Each stage is entered by hand with a name, a weight, a display index
 * and ticked checkboxes. One stage is then edited and the other deleted. The single stored stage
 * is then checked field by field. A second test expects an empty name to be refused with nothing
 * stored.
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
    public class J38_SalesStageTests
    {
        [Fact]
        public async Task J38_SalesStages_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("salesmodelstage/browse");

            // Name, weight, index and the checkboxes to tick (0 pipeline, 1 won, 2 lost).
            foreach ((string name, string weight, string index, int[] ticks) in new[] { ("Prospect", "0.1", "1", new[] { 0 }), ("Signed", "1", "5", new[] { 0, 1 }) })
            {
                // This page's add button is awaited before the dialog fields are filled.
                await ClickAndWaitAsync(app, "input[value='AddSalesStage']");
                Change(app, "#name", name);
                // The dialog has two numeric text boxes. The first, index 0, takes the weight.
                Change(app, ".e-dialog .e-numerictextbox", weight);
                // The second numeric text box, at index 1, takes the display index.
                Change(app, ".e-dialog .e-numerictextbox", index, 1);
                foreach (int tick in ticks)
                {
                    // Each number in ticks selects a checkbox by position. Prospect ticks only 0,
                    // while Signed ticks 0 and 1.
                    Change(app, ".e-dialog input[type='checkbox']", true, tick);
                }
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            OpenRow(app, "#Grid", "Prospect");
            // The edit renames Prospect and changes its weight. Its index and checkboxes are left
            // as added.
            Change(app, "#name", "Qualified");
            Change(app, ".e-dialog .e-numerictextbox", "0.25");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Qualified", app.Find("#Grid").TextContent), Wait);

            OpenRow(app, "#Grid", "Signed");
            Click(app, "input[value='Delete']");
            // This page confirms deletes through the .e-dlg-container dialog.
            Click(app, ".e-dlg-container .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Signed", app.Find("#Grid").TextContent), Wait);

            // Single also proves that exactly one stage is left after the delete.
            SalesModelStage stage = server.ReadStore(s => s.SalesModelStages.Single());
            // Weight is read through Value. Worked values: 0.25 comes from the edit,
            // InPipelineChart is true from tick 0, won and lost were never ticked, and ShowIndex 1
            // is kept from the add.
            Assert.Equal(("Qualified", 0.25m, true, false, false, 1), (stage.Name, stage.Weight.Value, stage.InPipelineChart, stage.EqualsWon, stage.EqualsLost, stage.ShowIndex));
        }

        [Fact]
        public async Task J38_SalesStages_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("salesmodelstage/browse");

            await SaveEmptyAsync(app, "input[value='AddSalesStage']", "The Name field is required.");
            Assert.Empty(server.ReadStore(s => s.SalesModelStages.ToArray()));
        }
    }
}
