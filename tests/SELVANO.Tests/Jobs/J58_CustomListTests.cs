/*
 * Drives the custom lists page, which has a grid of lists and, for the chosen list, a grid of its
 * items, each grid with its own Add button. The tests add a list named Region and an item North,
 * then check that the list's items are stored as JSON in ListValues. The first test also checks
 * that a blank list name is refused with a message. The second checks that an item added right
 * after a new list, without clicking that list, goes into the new list.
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
    public class J58_CustomListTests
    {
        [Fact]
        public async Task J58_CustomLists_refuse_a_blank_name_add_a_list_and_its_item()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("customsetup/lists");
            // The page has loaded its lists (the seeded Priority list's items show) before a new one is added.
            app.WaitForAssertion(() => Assert.Contains("High", app.Find("#GridItem").TextContent), Wait);

            // The Add buttons are told apart by position: index 0 adds a list and index 1 adds an
            // item to the current list.
            ClickAt(app, "input[value='Add']", 0);
            Click(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("List name cant be blank !", app.Find(".e-dlg-container").TextContent), Wait);
            // The message dialog is closed before typing, so the next Change finds the list
            // dialog's input.
            Click(app, ".e-dlg-container .btn-primary");

            Change(app, ".e-dialog input.e-input", "Region");
            Click(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("Region", app.Find("#GridList").TextContent), Wait);

            // Clicking the new list makes it the current one for the item that follows.
            ClickCell(app, "#GridList", "Region");
            ClickAt(app, "input[value='Add']", 1);
            Change(app, ".e-dialog input.e-input", "North");
            Click(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("North", app.Find("#GridItem").TextContent), Wait);

            // The stored item keeps a Tooltip key set to null, since no tooltip was entered.
            app.WaitForAssertion(() => Assert.Equal("[{\"Itemname\":\"North\",\"Tooltip\":null}]",
                server.ReadStore(s => s.CustomLists.Single(l => l.ListName == "Region").ListValues)), Wait);
        }

        [Fact]
        public async Task J58_CustomLists_an_item_added_right_after_a_new_list_goes_into_that_list_alone()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("customsetup/lists");
            app.WaitForAssertion(() => Assert.Contains("High", app.Find("#GridItem").TextContent), Wait);

            ClickAt(app, "input[value='Add']", 0);
            Change(app, ".e-dialog input.e-input", "Region");
            Click(app, ".e-dialog input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("Region", app.Find("#GridList").TextContent), Wait);

            // No click on the new list: the item is added to the list just made.
            ClickAt(app, "input[value='Add']", 1);
            Change(app, ".e-dialog input.e-input", "North");
            Click(app, ".e-dialog input[value='Save']");

            // Single on ListName also checks that no second Region list was made, and a ListValues
            // holding only North shows that the item went into the new list alone.
            app.WaitForAssertion(() => Assert.Equal("[{\"Itemname\":\"North\",\"Tooltip\":null}]",
                server.ReadStore(s => s.CustomLists.Single(l => l.ListName == "Region").ListValues)), Wait);
        }
    }
}
