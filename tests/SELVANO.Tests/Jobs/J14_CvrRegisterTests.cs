/*
 * Tests the company register import. The page tests search the register page by name, open the
 * import popup for the single hit, and import it with its people and trade codes. The API tests
 * run the combine and single-import commands directly. Instead of clicking a row, the page tests
 * read the grid's filtered records and call the popup themselves, then press the import button.
 * CommandAsync from CampaignSteps sends a named command with its argument string, and the tests
 * compare the reply text it returns.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Client.Pages.CVR;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.CampaignSteps;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J14_CvrRegisterTests
    {
        // Nordlys Software ApS in the register stand-in's seed: two persons and one company among its participants.
        private static readonly Guid Nordlys = new Guid("c5a0e2d4-7b1f-4e3a-9c2d-5e6f7a8b1001");

        [Fact]
        public async Task J14_CvrRegister_search_by_name_and_import_the_company_with_its_people()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            // The route's last segment is the search text.
            IRenderedComponent<App> app = client.OpenPage("cvrvirksomhed/browse/nordlys");

            // The first cell of each result row is compared, so the search must give exactly one
            // hit.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Nordlys Software ApS" },
                app.FindAll("#GridCvrBrowse tbody tr").Select(r => r.QuerySelectorAll("td")[0].TextContent.Trim()).ToArray()), Wait);
            // A row click asks api/companies/bycvrpno (issue 9's route) whether the company is there, then opens the popup so.
            CvrVirksomhedBrowse page = app.FindComponent<CvrVirksomhedBrowse>().Instance;
            await app.InvokeAsync(async () =>
            {
                // GetFilteredRecordsAsync returns the grid's rows as a List<object>. They are cast
                // to the result type, and Single asserts there is one hit.
                var hit = ((System.Collections.Generic.List<object>)await page.Grid.GetFilteredRecordsAsync()).Cast<cvrFindCompaniesResult>().Single();
                // Called with a new Company and false, as the row click does for a company that is
                // not stored yet.
                await page.popup.ShowView(hit, new Company(), false);
            });
            // The import is started from the popup's button and awaited before the store checks.
            await ClickAndWaitAsync(app, "input[value='ImportCompany']");

            // Found by the register ID, so the import stores the company under that same ID.
            Company company = server.ReadStore(s => s.Companies.Find(Nordlys));
            Assert.Equal(("Nordlys Software ApS", "31245678", "8000"), (company.Name, company.VAT, company.Zip));
            Assert.Equal(new[] { "Jonas Kruse", "Mette Holm" }, server.ReadStore(s => s.Contacts.Where(c => c.EmployingCompany == Nordlys).Select(c => c.FullName).OrderBy(n => n).ToArray()));
            // The company's two trade codes are stored as CompanyNaces rows, compared in sorted
            // order.
            Assert.Equal(new[] { "620100", "631100" }, server.ReadStore(s => s.CompanyNaces.Where(n => n.Company == Nordlys).Select(n => n.Code).OrderBy(c => c).ToArray()));
        }

        [Fact]
        public async Task J14_CvrRegister_a_person_with_a_one_word_name_is_imported_as_a_contact()
        {
            using var server = new ServerFixture();
            // Adds one more participant of type person, with a one-word name, to the register data
            // for the company.
            server.ChangeStore(s => s.CvrDeltagere.Add(new cvrDeltager { Virksomhed = Nordlys, deltagernummer = 4000100099, oplysninger_deltagertype = "person", oplysninger_navn = "Madonna", rolle = "Direktør" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("cvrvirksomhed/browse/nordlys");

            app.WaitForAssertion(() => Assert.Single(app.FindAll("#GridCvrBrowse tbody tr")), Wait);
            CvrVirksomhedBrowse page = app.FindComponent<CvrVirksomhedBrowse>().Instance;
            await app.InvokeAsync(async () =>
            {
                var hit = ((System.Collections.Generic.List<object>)await page.Grid.GetFilteredRecordsAsync()).Cast<cvrFindCompaniesResult>().Single();
                await page.popup.ShowView(hit, new Company(), false);
            });
            await ClickAndWaitAsync(app, "input[value='ImportCompany']");

            Assert.NotNull(server.ReadStore(s => s.Companies.Find(Nordlys)));
            // The one-word name lands in FirstNames and the role in Title.
            Assert.Contains(("Madonna", "Direktør"), server.ReadStore(s => s.Contacts.Where(c => c.EmployingCompany == Nordlys).Select(c => new { c.FirstNames, c.Title }).ToArray()).Select(c => (c.FirstNames, c.Title)));
        }

        [Fact]
        public async Task J14_CvrRegister_a_company_is_imported_once_and_a_combine_overwrites_the_chosen_one()
        {
            using var server = new ServerFixture();
            Guid mine = Guid.NewGuid(), moved = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.Add(new Company { ID = mine, Name = "Nordlys", Phone = "11111111", Mail = "old@nordlys.example" });
                // A contact the page posted under the register id before combining.
                s.Contacts.Add(new Contact { ID = moved, FirstNames = "Mette", LastNames = "Holm", FullName = "Mette Holm", EmployingCompany = Nordlys });
            });
            // An API client with a signed-in session calls the commands directly, without the
            // page.
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            // The argument is the register ID and the stored company's ID, both upper-cased and
            // joined by a semicolon. The reply is the stored company's ID, which the combine
            // keeps.
            Assert.Equal(mine.ToString(), await CommandAsync(api, "combinesinglefromcvr", "", Nordlys.ToString().ToUpper() + ";" + mine.ToString().ToUpper()));
            Company combined = server.ReadStore(s => s.Companies.Find(mine));
            // Name, phone and mail are overwritten from the register, and the VAT number is filled
            // in.
            Assert.Equal(("Nordlys Software ApS", "86121212", "info@nordlys.example", "31245678"), (combined.Name, combined.Phone, combined.Mail, combined.VAT));
            // The contact filed under the register ID now belongs to the combined company.
            Assert.Equal(mine, server.ReadStore(s => s.Contacts.Find(moved).EmployingCompany));

            // The same register company again: found by its CVR and production unit number, nothing new is made.
            Assert.Equal(mine + ";" + Nordlys, await CommandAsync(api, "importsinglefromcvr", "", Nordlys.ToString().ToUpper()));
            Assert.Single(server.ReadStore(s => s.Companies.ToArray()));
        }
    }
}
