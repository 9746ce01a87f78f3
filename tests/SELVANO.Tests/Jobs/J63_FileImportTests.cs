/*
 * Covers the file import job both through the browse page and through the API. The page test
 * builds a two-row workbook in memory, ticks dialog options, then saves and runs the job; it
 * checks companies, contacts tied to their company, and info tags split from one cell. A second
 * test saves without a file and expects a validation error and no stored job. The API test posts
 * two jobs against one company matched by VAT, showing that update-only and insert-only jobs each
 * change only what they allow and record their counts.
 */
using System;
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
    public class J63_FileImportTests
    {
        [Fact]
        public async Task J63_FileImport_save_and_run_creates_companies_and_contacts_and_the_row_shows_the_result()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("fileimport/browse");

            Click(app, "#add");
            // Xlsx takes the header row first and then one array per data row; Choose hands the
            // bytes to the dialog under the given file name.
            ImportSteps.Choose(app, "firms.xlsx", ImportSteps.Xlsx(
                new[] { "Name", "City", "FirstNames", "LastNames", "Email1", "Infotags" },
                new[] { "Acme", "Oslo", "Ann", "Lee", "ann@acme.example", "Fair; Hot" },
                new[] { "Beta", "Bergen", "Bo", "Ek", "bo@beta.example", "" }));
            // The file name appears in the first dialog text box once the file is read, so the
            // checkbox changes come after the upload.
            app.WaitForAssertion(() => Assert.Equal("firms.xlsx", app.Find(".e-dialog input.e-input").GetAttribute("value")), Wait);
            // Checkboxes 0, 1, 2 and 4 are ticked and checkbox 3 is left as it is; the indexes
            // follow the dialog's markup order.
            Change(app, ".e-dialog input[type='checkbox']", true, 0);
            Change(app, ".e-dialog input[type='checkbox']", true, 1);
            Change(app, ".e-dialog input[type='checkbox']", true, 2);
            Change(app, ".e-dialog input[type='checkbox']", true, 4);
            Click(app, "input[value='SaveAndRun']");

            // The result summary appears in the job's row on the browse grid.
            app.WaitForAssertion(() => Assert.Contains("companies 2 inserted, 0 updated; contacts 2 inserted", app.Find("#FileImportBrowse").TextContent), Wait);
            Assert.Equal(new[] { "Acme Oslo", "Beta Bergen" }, server.ReadStore(s => s.Companies.OrderBy(c => c.Name).Select(c => c.Name + " " + c.City).ToArray()));
            // Each contact's company is looked up by EmployingCompany, and Single fails unless
            // exactly one company matches.
            Assert.Equal(new[] { "Ann Lee Acme", "Bo Ek Beta" }, server.ReadStore(s => s.Contacts.OrderBy(c => c.FullName)
                .Select(c => c.FullName + " " + s.Companies.Single(co => co.ID == c.EmployingCompany).Name).ToArray()));
            // The "Fair; Hot" cell yields two tags with separator and space dropped, and the empty
            // cell adds none.
            Assert.Equal(new[] { "Fair", "Hot" }, server.ReadStore(s => s.InfoTags.Select(t => t.Text).OrderBy(t => t).ToArray()));
        }

        [Fact]
        public async Task J63_FileImport_form_refuses_an_import_without_a_file()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("fileimport/browse");

            Click(app, "#add");
            Click(app, "input[value='SaveAndRun']");

            // Without a file the dialog shows validation errors.
            app.WaitForAssertion(() => Assert.NotEmpty(app.Find(".e-dialog .validation-errors").TextContent), Wait);
            // No FileImports row exists, so the refused form saves nothing.
            Assert.Empty(server.ReadStore(s => s.FileImports.ToArray()));
        }

        [Fact]
        public async Task J63_FileImport_finds_by_the_uniqueness_and_only_updates_or_inserts_as_allowed()
        {
            using var server = new ServerFixture();
            // The seeded company has a different name, but its VAT 111 matches the first file row.
            server.ChangeStore(s => s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme A/S", VAT = "111", City = "Oslo" }));
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            byte[] file = ImportSteps.Xlsx(new[] { "Name", "VAT", "City" }, new[] { "Acme", "111", "Bergen" }, new[] { "Beta", "222", "Molde" });
            // Both jobs share the same bytes and VAT matching and differ only in the insert and
            // update flags.
            FileImport Job(bool insert, bool update) => new FileImport
            {
                FileName = "firms.xlsx", InputType = "xlsx", Input = file, TableCompany = true, UniqueTypeCompany = "vat", AllowInsert = insert, AllowUpdate = update
            };

            (await api.PostAsJsonAsync("api/fileimports", Job(false, true))).EnsureSuccessStatusCode();
            // The update-only job rewrites the matched company's name and city from the file and
            // does not insert the unmatched VAT 222 row.
            Assert.Equal(new[] { "Acme Bergen" }, server.ReadStore(s => s.Companies.Select(c => c.Name + " " + c.City).ToArray()));

            (await api.PostAsJsonAsync("api/fileimports", Job(true, false))).EnsureSuccessStatusCode();
            // The insert-only job adds the unmatched row and leaves the matched one as the
            // previous job left it.
            Assert.Equal(new[] { "Acme Bergen", "Beta Molde" }, server.ReadStore(s => s.Companies.OrderBy(c => c.Name).Select(c => c.Name + " " + c.City).ToArray()));
            // Comments are read in ID order, so index 0 is the update-only job.
            string[] comments = server.ReadStore(s => s.FileImports.OrderBy(j => j.ID).Select(j => j.Comments).ToArray());
            Assert.Contains("companies 0 inserted, 1 updated", comments[0]);
            Assert.Contains("companies 1 inserted, 0 updated", comments[1]);
            // Every job ends taken, successful and finished, matching the store changes that are
            // visible right after each post returns.
            Assert.True(server.ReadStore(s => s.FileImports.All(j => j.Success && j.Taken && j.FinishTime != null)));
        }
    }
}
