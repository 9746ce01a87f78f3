using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J59_CustomLabelTests
    {
        /// <summary>
        /// Opens the Add dialog, fills the label name, the current value and the new value in input
        /// order, and saves. It returns only once the table shows the new value, so a second call
        /// starts from a settled page.
        /// </summary>
        private static async Task AddAsync(IRenderedComponent<App> app, string name, string value, string newValue)
        {
            Click(app, "button", "Add");
            Change(app, "#LabelDialog input.e-input", name, 0);
            Change(app, "#LabelDialog input.e-input", value, 1);
            Change(app, "#LabelDialog input.e-input", newValue, 2);
            await ClickAndWaitAsync(app, "#LabelDialog .btn-primary");
            app.WaitForAssertion(() => Assert.Contains(newValue, app.Find(".container table").TextContent), Wait);
        }

        [Fact]
        public async Task J59_CustomLabels_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("customsetup/labels");

            await AddAsync(app, "Companies", "Companies", "Customers");
            await AddAsync(app, "Contacts", "Contacts", "People");

            ClickCell(app, ".container", "Customers");
            // Clicking a row opens the dialog filled with that label. Waiting for the third input
            // to hold the current value keeps the edit from being typed into an unfilled dialog.
            app.WaitForAssertion(() => Assert.Equal("Customers", app.FindAll("#LabelDialog input.e-input")[2].GetAttribute("value")), Wait);
            Change(app, "#LabelDialog input.e-input", "Accounts", 2);
            await ClickAndWaitAsync(app, "#LabelDialog .btn-primary");
            app.WaitForAssertion(() => Assert.Contains("Accounts", app.Find(".container table").TextContent), Wait);

            ClickCell(app, ".container", "People");
            Click(app, "#LabelDialog button", "Delete");
            Click(app, "button", "Yes");
            // Only the first label remains, carrying the value from the edit; the deleted label is
            // gone from the store.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Companies Accounts" },
                server.ReadStore(s => s.CustomLabels.Select(l => l.LabelName + " " + l.NewValue).ToArray())), Wait);
        }
    }
}
