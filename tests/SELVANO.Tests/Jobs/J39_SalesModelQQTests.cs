/*
 * Tests the qualifying-question page. One test adds two questions with display indexes, rewords
 * one and deletes the other, then checks question and index together. The other expects an empty
 * question to be refused with nothing stored.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J39_SalesModelQQTests
    {
        [Fact]
        public async Task J39_QualifyingQuestions_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("salesmodelqq/browse");

            foreach ((string question, string index) in new[] { ("Budget known?", "1"), ("Decision maker met?", "2") })
            {
                await ClickAndWaitAsync(app, "input[value='Add Qualifying Question']");
                Change(app, "#name", question);
                // The dialog's only number input takes the display index.
                Change(app, "input[type='number']", index);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(question, app.Find("#Grid").TextContent), Wait);
            }

            OpenRow(app, "#Grid", "Budget known?");
            // Only the text changes, so the index entered at add time, 1, should survive.
            Change(app, "#name", "Budget approved?");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Budget approved?", app.Find("#Grid").TextContent), Wait);

            OpenRow(app, "#Grid", "Decision maker met?");
            Click(app, "input[value='Delete']");
            // This page confirms deletes through #confirm-dialog.
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Decision maker met?", app.Find("#Grid").TextContent), Wait);

            // AsEnumerable makes the tuple projection run as in-memory LINQ, where tuple literals
            // are allowed. The expected pair is the reworded text with index 1.
            Assert.Equal(new[] { ("Budget approved?", 1) }, server.ReadStore(s => s.SalesModelQQs.AsEnumerable().Select(q => (q.Question, q.ShowIndex)).ToArray()));
        }

        [Fact]
        public async Task J39_QualifyingQuestions_form_refuses_an_empty_question()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("salesmodelqq/browse");

            await SaveEmptyAsync(app, "input[value='Add Qualifying Question']", "The Question field is required.");
            Assert.Empty(server.ReadStore(s => s.SalesModelQQs.ToArray()));
        }
    }
}
