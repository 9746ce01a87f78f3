/*
 * Tests the relation browse page. One test runs the add, edit and delete flow and ticks the
 * channel checkbox while editing. The other seeds a relation that a company points to through
 * RelationSec and expects the delete to be refused with a message and the row kept.
 */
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

            // The edit callback ticks #ischannel, so the edited relation should be stored as a
            // channel.
            await AddEditDeleteAsync(app, "input[value='AddRelation']", new[] { "Reseller", "Supplier" }, "Partner", confirm: ".e-dlg-container .btn-primary", edit: () => Change(app, "#ischannel", true));

            // IsChannel is a bool joined into a string, so true appears as "True".
            Assert.Equal(new[] { "Partner True" }, server.ReadStore(s => s.Relations.Select(r => r.Name + " " + r.IsChannel).ToArray()));
        }

        [Fact]
        public async Task J32_Relations_a_relation_a_company_uses_is_not_deleted()
        {
            using var server = new ServerFixture();
            Guid id = Guid.NewGuid();
            // The company's RelationSec holds the relation's id, which makes the relation in use
            // before the page loads.
            server.ChangeStore(s =>
            {
                s.Relations.Add(new Relation { Id = id, Name = "Customer", IsCustomer = true });
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme", RelationSec = id });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("relation/browse");

            OpenRow(app, "#Grid", "Customer");
            Click(app, "input[value='Delete']");

            app.WaitForAssertion(() => Assert.Contains("'Customer' is assigned to companies and cannot be deleted.", app.Find(".e-dlg-container").TextContent), Wait);
            // Exactly one relation is still stored, so the refused delete removed nothing.
            Assert.Single(server.ReadStore(s => s.Relations.ToArray()));
        }
    }
}
