/*
 * Checks price lists and their prices in two ways. The price browse page is used to remove all
 * prices of a list, and the server API is used to import prices from a spreadsheet, get the
 * default list and report what blocks a delete. The UI tests seed a list through AddPricelist plus
 * a second list, PL-EUR, with one price of 1600, so removing one list's prices can be told apart
 * from removing the other's. The API tests post and get JSON through a signed-in HttpClient and
 * compare the answers with the store.
 */
using System;
using System.IO;
using ClosedXML.Excel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J26_PriceTests
    {
        [Fact]
        public async Task J26_Prices_of_a_list_show_and_remove_all_empties_it()
        {
            using var server = new ServerFixture();
            Guid pricelist = server.AddPricelist();
            server.ChangeStore(s => s.Pricelists.Add(new Pricelist { ID = Guid.NewGuid(), Identifier = "PL-EUR", Description = "Export", Currency = "EUR", Active = true }));
            // The price is tied to the first stored product, so PL-EUR holds one price that must
            // survive when the other list is emptied.
            server.ChangeStore(s => s.Prices.Add(new Price { ID = Guid.NewGuid(), Pricelist = s.Pricelists.Single(p => p.Identifier == "PL-EUR").ID, Product = s.Products.First().ID, Price1 = 1600 }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("price/browse/" + pricelist);

            // 12,000.00 is one of the seeded list's prices; waiting for it keeps the remove click
            // from running before the list has loaded.
            app.WaitForAssertion(() => Assert.Contains("12,000.00", app.Markup), Wait);
            Assert.Contains("Installation", app.Markup);
            Click(app, "button", "Remove all prices");
            // The remove asks for confirmation, and its primary button confirms.
            Click(app, ".e-dlg-container .btn-primary");

            app.WaitForAssertion(() => Assert.DoesNotContain(server.ReadStore(s => s.Prices.ToArray()), p => p.Pricelist == pricelist), Wait);
            // Only the PL-EUR price of 1600 is left.
            Assert.Single(server.ReadStore(s => s.Prices.ToArray()));
        }

        [Fact]
        public async Task J26_Remove_all_prices_after_picking_another_list_empties_the_picked_list()
        {
            using var server = new ServerFixture();
            Guid pricelist = server.AddPricelist();
            server.ChangeStore(s => s.Pricelists.Add(new Pricelist { ID = Guid.NewGuid(), Identifier = "PL-EUR", Description = "Export", Currency = "EUR", Active = true }));
            server.ChangeStore(s => s.Prices.Add(new Price { ID = Guid.NewGuid(), Pricelist = s.Pricelists.Single(p => p.Identifier == "PL-EUR").ID, Product = s.Products.First().ID, Price1 = 1600 }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("price/browse/" + pricelist);

            app.WaitForAssertion(() => Assert.Contains("12,000.00", app.Markup), Wait);
            // The arrow button opens the list picker. Picking PL-EUR moves the page away from the
            // list in the URL, and seeing 1,600.00 proves the switch happened.
            Click(app, "button.btn-arrow");
            ClickCell(app, "#GridPricelistPick", "PL-EUR");
            app.WaitForAssertion(() => Assert.Contains("1,600.00", app.Markup), Wait);
            Click(app, "button", "Remove all prices");
            Click(app, ".e-dlg-container .btn-primary");

            // The remove must act on the picked list, so every remaining price belongs to the list
            // from the URL and its two prices are still there.
            app.WaitForAssertion(() => Assert.All(server.ReadStore(s => s.Prices.ToArray()), p => Assert.Equal(pricelist, p.Pricelist)), Wait);
            Assert.Equal(2, server.ReadStore(s => s.Prices.Count()));
        }

        [Fact]
        public async Task J26_price_import_sets_the_known_products_prices_and_names_the_rows_it_cannot_read()
        {
            using var server = new ServerFixture();
            Guid pricelist = server.AddPricelist();
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            using var book = new XLWorkbook();
            IXLWorksheet sheet = book.AddWorksheet("Prices");
            // Row 1 is a header, so the unknown product sits in sheet row 3, the row number the
            // answer reports.
            sheet.Cell(1, 1).Value = "<identifier>";
            sheet.Cell(1, 2).Value = "<price>";
            sheet.Cell(2, 1).Value = "P-100";
            sheet.Cell(2, 2).Value = 11500;
            sheet.Cell(3, 1).Value = "X-999";
            sheet.Cell(3, 2).Value = 10;
            using var file = new MemoryStream();
            // SaveAs writes the workbook into the stream, and ToArray takes all of its bytes
            // whatever the stream's position, so no rewind is needed.
            book.SaveAs(file);

            var answer = await api.PostAsJsonAsync("api/prices/import/" + pricelist, new FileImport { FileName = "prices.xlsx", InputType = "xlsx", Input = file.ToArray() });
            // One unreadable row does not stop the import: the answer names that row, and the
            // readable row is still applied.
            Assert.Equal("Row 3: no product 'X-999'.", await answer.Content.ReadAsStringAsync());
            Assert.Equal(11500m, server.ReadStore(s => s.Prices.Single(p => p.ProductNavigation.Identifier == "P-100").Price1));
            // Bytes that do not form a workbook get the readable message checked below.
            answer = await api.PostAsJsonAsync("api/prices/import/" + pricelist, new FileImport { FileName = "prices.xlsx", InputType = "xlsx", Input = new byte[] { 1, 2, 3 } });
            Assert.Equal("The file is not a spreadsheet (xlsx) that can be read.", await answer.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task J26_the_default_list_and_what_blocks_deleting_a_list_or_a_product()
        {
            using var server = new ServerFixture();
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            // With no list stored the answer is an empty one, which the pages take as "none chosen".
            Assert.Null((await api.GetFromJsonAsync<Pricelist>("api/pricelists/GetDefaultPricelist")).Identifier);

            Guid pricelist = server.AddPricelist();
            // A-OLD is inactive and sorts before PL-DKK by identifier, yet the expected default is
            // PL-DKK, with its currency filled in through CurrencyNavigation.
            server.ChangeStore(s => s.Pricelists.Add(new Pricelist { ID = Guid.NewGuid(), Identifier = "A-OLD", Description = "Old", Currency = "DKK", Active = false }));
            Pricelist found = await api.GetFromJsonAsync<Pricelist>("api/pricelists/GetDefaultPricelist");
            Assert.Equal(("PL-DKK", "DKK"), (found.Identifier, found.CurrencyNavigation.Currency1));
            // checkdata lists what still refers to the list; here that is its two prices.
            Assert.Equal(new[] { "Prices: 2" }, await api.GetFromJsonAsync<string[]>("api/pricelists/checkdata/" + pricelist));

            server.AddStages();
            Guid opportunity = server.AddOpportunity("Rack upgrade");
            Guid rack = server.ReadStore(s => s.Products.Single(p => p.Identifier == "P-100").ID);
            // While no opportunity line refers to the product, checkuse answers false; once the
            // line below is posted with Product set to it, checkuse answers true.
            Assert.False(await api.GetFromJsonAsync<bool>("api/products/checkuse/" + rack));
            OpportunityLine line = SalesSteps.Line(opportunity, "Rack", 1, 12000, 4000, 1);
            line.Product = rack;
            await api.PostAsJsonAsync("api/opportunitylines", line);
            Assert.True(await api.GetFromJsonAsync<bool>("api/products/checkuse/" + rack));
        }
    }
}
