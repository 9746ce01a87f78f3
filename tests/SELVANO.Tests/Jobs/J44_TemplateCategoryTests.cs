/*
 * Tests the template-category page. One test runs the shared add, edit and delete flow. The other
 * expects an empty name to be refused, with nothing stored.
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
    public class J44_TemplateCategoryTests
    {
        [Fact]
        public async Task J44_TemplateCategories_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("templatecategory/browse");

            await AddEditDeleteAsync(app, "input[value='AddTemplateCategory']", new[] { "Letters", "Offers" }, "Letters and mails");

            // Template categories are stored in MergeTemplateCategories. The edited name is the
            // only one left.
            Assert.Equal(new[] { "Letters and mails" }, server.ReadStore(s => s.MergeTemplateCategories.Select(c => c.Name).ToArray()));
        }

        [Fact]
        public async Task J44_TemplateCategories_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("templatecategory/browse");

            // The expected text is the required message for the Name field.
            await SaveEmptyAsync(app, "input[value='AddTemplateCategory']", "The Name field is required.");
            // An empty store afterwards shows the invalid form saved nothing.
            Assert.Empty(server.ReadStore(s => s.MergeTemplateCategories.ToArray()));
        }
    }
}
