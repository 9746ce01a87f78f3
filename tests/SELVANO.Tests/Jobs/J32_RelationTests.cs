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
    public class J32_RelationTests
    {
        [Fact]
        public async Task J32_Relations_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("relation/browse");

            foreach (string name in new[] { "Reseller", "Supplier" })
            {
                // The page gives the form its blank relation 200 ms after the dialog opens: wait for its handler.
                await ClickAndWaitAsync(app, "input[value='AddRelation']");
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find("#Grid").TextContent), Wait);
            }

            ClickCell(app, "#Grid", "Reseller");
            app.WaitForAssertion(() => Assert.Equal("Reseller", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Partner");
            Change(app, "#ischannel", true);
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Partner", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "Supplier");
            app.WaitForAssertion(() => Assert.Equal("Supplier", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, ".e-dlg-container .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Supplier", app.Find("#Grid").TextContent), Wait);

            Assert.Equal(new[] { "Partner True" }, server.ReadStore(s => s.Relations.Select(r => r.Name + " " + r.IsChannel).ToArray()));
        }

        [Fact]
        public async Task J32_Relations_a_relation_a_company_uses_is_not_deleted()
        {
            using var server = new ServerFixture();
            Guid id = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Relations.Add(new Relation { Id = id, Name = "Customer", IsCustomer = true });
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme", RelationSec = id });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("relation/browse");

            ClickCell(app, "#Grid", "Customer");
            app.WaitForAssertion(() => Assert.Equal("Customer", app.Find("#name").GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");

            app.WaitForAssertion(() => Assert.Contains("'Customer' is assigned to companies and cannot be deleted.", app.Find(".e-dlg-container").TextContent), Wait);
            Assert.Single(server.ReadStore(s => s.Relations.ToArray()));
        }
    }
}
