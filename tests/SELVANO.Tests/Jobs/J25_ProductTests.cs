/*
 * Drives the product browse page through a signed-in client and checks what the add dialog writes
 * to the server's store. Each test seeds a unit, opens the add dialog and fills in the identifier
 * and description. It then submits the form, waits for the description to appear in the grid and
 * reads the stored rows back. The second test also seeds a product custom field, so the dialog
 * shows an extra input for it.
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
    public class J25_ProductTests
    {
        [Fact]
        public async Task J25_Products_add_one_with_its_custom_field_row()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.Units.Add(new Unit { ID = 1, Name = "pcs" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("product/browse");

            await ClickAndWaitAsync(app, "#add");
            Change(app, ".e-dialog input.form-control:not([role])", "P-100");
            Change(app, ".e-dialog textarea", "Server rack");
            await app.InvokeAsync(() => app.Find(".e-dialog form").SubmitAsync());
            // Waiting for the grid row means the save has reached the store before the rows are
            // read below.
            app.WaitForAssertion(() => Assert.Contains("Server rack", app.Find("table tbody").TextContent), Wait);

            Product product = server.ReadStore(s => s.Products.Single());
            Assert.Equal(("P-100", "Server rack", true), (product.Identifier, product.Description, product.Active));
            // No custom field is defined in this test, yet adding a product still creates exactly
            // one custom field row, keyed to the new product's ID.
            Assert.Equal(product.ID, server.ReadStore(s => s.ProductUdefs.Single().ProductId));
        }

        [Fact]
        public async Task J25_A_new_products_custom_field_value_is_saved()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                s.Units.Add(new Unit { ID = 1, Name = "pcs" });
                // FieldPlacement "Produkt" puts the field on products and FieldType "String01"
                // ties its value to the String01 column checked at the end. The input is found by
                // its placeholder, which is the field name.
                s.CustomFields.Add(new CustomFields { FieldID = 1, FieldName = "Colour", FieldPlacement = "Produkt", FieldType = "String01", FieldList = "" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("product/browse");

            await ClickAndWaitAsync(app, "#add");
            Change(app, ".e-dialog input.form-control:not([role])", "P-100");
            Change(app, ".e-dialog textarea", "Server rack");
            Change(app, ".e-dialog input[placeholder='Colour']", "Black");
            await app.InvokeAsync(() => app.Find(".e-dialog form").SubmitAsync());
            app.WaitForAssertion(() => Assert.Contains("Server rack", app.Find("table tbody").TextContent), Wait);

            Assert.Equal("Black", server.ReadStore(s => s.ProductUdefs.Single().String01));
        }
    }
}
