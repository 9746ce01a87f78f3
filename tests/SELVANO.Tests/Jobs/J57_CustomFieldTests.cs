/*
 * Adds a company custom field through the fields dialog and deletes it again. It checks the stored
 * field list and the per-company rows of custom values. A company and a product field are seeded
 * first, so the test can show that the existing field survives. It also shows that adding a
 * company field gives the existing company a value row without adding a company.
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
    public class J57_CustomFieldTests
    {
        [Fact]
        public async Task J57_CustomFields_add_a_company_field_then_delete_it()
        {
            using var server = new ServerFixture();
            Guid acme = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.Add(new Company { ID = acme, Name = "Acme" });
                // FieldID 1 puts the seeded field first when ordering by FieldID, so the new field
                // must get a higher id.
                s.CustomFields.Add(new CustomFields { FieldID = 1, FieldName = "Size", FieldPlacement = "Produkt", FieldType = "Int01" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("customsetup/fields");

            app.WaitForAssertion(() => Assert.Contains("Size", app.Find("#GridCustomField").TextContent), Wait);
            Click(app, "button", "Add");
            // The three dialog inputs take name, placement and type in that order, matching
            // FieldName, FieldPlacement and FieldType.
            Change(app, "#FieldDialog input.e-input", "Customer number", 0);
            Change(app, "#FieldDialog input.e-input", "Firma", 1);
            Change(app, "#FieldDialog input.e-input", "String01", 2);
            await ClickAndWaitAsync(app, "#FieldDialog .btn-primary");
            app.WaitForAssertion(() => Assert.Contains("Customer number", app.Find("#GridCustomField").TextContent), Wait);

            Assert.Equal(new[] { "Size Produkt Int01", "Customer number Firma String01" },
                server.ReadStore(s => s.CustomFields.OrderBy(f => f.FieldID).Select(f => f.FieldName + " " + f.FieldPlacement + " " + f.FieldType).ToArray()));
            // Each company gets its row of custom values; no company is added.
            Assert.Equal(new[] { acme }, server.ReadStore(s => s.CompanyUdefs.Select(u => u.CompanyId).ToArray()));
            // The company count stays at one, so the value row belongs to the seeded company.
            Assert.Equal(1, server.ReadStore(s => s.Companies.Count()));

            ClickCell(app, "#GridCustomField", "Customer number");
            // Delete needs a Yes confirmation, and the store is polled because the removal lands
            // after the dialog closes.
            Click(app, "#FieldDialog button", "Delete");
            Click(app, "button", "Yes");
            app.WaitForAssertion(() => Assert.Equal(new[] { "Size" }, server.ReadStore(s => s.CustomFields.Select(f => f.FieldName).ToArray())), Wait);
        }
    }
}
