/*
 * Runs the shared add-two, edit-one, delete-one flow on the task-category page. It then checks
 * that the store keeps only the edited name.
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
    public class J31_ActTaskCategoryTests
    {
        [Fact]
        public async Task J31_TaskCategories_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("taskcategory/browse");

            await AddEditDeleteAsync(app, "input[value='AddTaskCategory']", new[] { "Follow-up", "Paperwork" }, "Follow-up call");

            // Only "Follow-up call" may remain in the store, out of the two names added.
            Assert.Equal(new[] { "Follow-up call" }, server.ReadStore(s => s.ActTaskCategories.Select(c => c.Name).ToArray()));
        }
    }
}
