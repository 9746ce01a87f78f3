/*
 * Merges two companies from the company browse grid. It seeds two companies with one contact each
 * and turns on "Advanced settings" before ticking both rows. It then runs the merge action and
 * confirms the dialog. Afterwards only one company may remain, and every contact must be employed
 * by it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J16_MergeCompaniesTests
    {
        // The merge cards read each company's activities from api/activities/GetCompanyActivities, a route of
        // issue 10 (activities); with it in place this runs green.
        [Fact]
        public async Task J16_MergeCompanies_two_ticked_companies_become_one_with_both_contacts()
        {
            using var server = new ServerFixture();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S", "Ann Olsen");
            CompanySteps.AddCompany(server, "Acme Denmark", "Per Hansen");
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/browse");

            // "Advanced settings" is checked before the rows are ticked.
            CompanySteps.Check(app, "Advanced settings");
            CompanySteps.Tick(app, "#GridCompanyBrowse", "Acme A/S");
            CompanySteps.Tick(app, "#GridCompanyBrowse", "Acme Denmark");
            Click(app, "button.dropdown-item", "Merge Companies");
            // Starts the merge from the "CompanyMerge" button. The primary button of the dialog
            // then confirms it.
            Click(app, "button", "CompanyMerge");
            Click(app, ".e-dlg-container .btn-primary");

            // Waits until the store holds exactly one company, "Acme A/S". The ID returned for it
            // is kept as `acme`.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Acme A/S" }, server.ReadStore(s => s.Companies.Select(c => c.Name).ToArray())), Wait);
            // The contact of the removed company must now point to the company that stayed,
            // together with the original contact.
            Assert.All(server.ReadStore(s => s.Contacts.ToArray()), c => Assert.Equal(acme, c.EmployingCompany));
        }
    }
}
