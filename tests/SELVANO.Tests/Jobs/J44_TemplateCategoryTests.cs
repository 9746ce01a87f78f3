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

            foreach (string name in new[] { "Letters", "Offers" })
            {
                await ClickAndWaitAsync(app, "input[value='AddTemplateCategory']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Letters");
            app.WaitForAssertion(() => Assert.Equal("Letters", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Letters and mails");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Letters and mails", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Offers");
            app.WaitForAssertion(() => Assert.Equal("Offers", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Offers", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Letters and mails" }, server.ReadStore(s => s.MergeTemplateCategories.Select(c => c.Name).ToArray()));
        }

        [Fact]
        public async Task J44_TemplateCategories_form_refuses_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("templatecategory/browse");

            await ClickAndWaitAsync(app, "input[value='AddTemplateCategory']");
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The Name field is required.", app.Find(".validation-message").TextContent), Wait);
            Assert.Empty(server.ReadStore(s => s.MergeTemplateCategories.ToArray()));
        }
    }
}
