/*
 * Drives the company and contact routes of an in-process server end to end. Each test builds its
 * own ServerFixture and seeds the store directly with ChangeStore. It then signs in for a
 * bearer-token client, calls one route, and checks the outcome with ReadStore or from the response
 * body. The routes covered are company and contact merges, bulk KAM assignment, OData search
 * parameters, post-code and register-number lookups, and the ERP account. Each test owns a fresh
 * fixture, so no seeded rows leak between tests; the Single and exact-array assertions rely on
 * this.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;

namespace SELVANO.Tests.Server
{
    /// <summary>
    /// The company and contact routes the browse, view and merge pages rest on.
    /// </summary>
    public class CompanyRoutesTests
    {
        /// <summary>
        /// Points one row of each kind at the redundant company: an activity, a tag, a child
        /// company and a NACE code. It also adds a udef row to each company, so a single merge call
        /// is checked against every kind of reference at once.
        /// </summary>
        [Fact]
        public async Task Merging_companies_moves_every_reference_to_the_staying_one_and_deletes_the_other()
        {
            using var server = new ServerFixture();
            Guid staying = CompanySteps.AddCompany(server, "Acme A/S", "Ann Olsen");
            Guid redundant = CompanySteps.AddCompany(server, "Acme Denmark", "Per Hansen");
            // Seeding goes through ChangeStore before sign-in, so every reference exists before
            // the merge route runs.
            server.ChangeStore(s =>
            {
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Visit", Company = redundant, Start = DateTime.UtcNow, Finish = DateTime.UtcNow });
                s.InfoTags.Add(new InfoTag { ID = Guid.NewGuid(), Text = "VIP", Company = redundant });
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme Jylland", ParentCompany = redundant });
                // Both companies get a udef row, but the final assertion expects only the staying
                // company's "kept" row to remain. So the redundant company's udef row is dropped,
                // not moved.
                s.CompanyUdefs.Add(new CompanyUdef { CompanyId = staying, String01 = "kept" });
                s.CompanyUdefs.Add(new CompanyUdef { CompanyId = redundant, String01 = "dropped" });
                s.CompanyNaces.Add(new CompanyNace { Company = redundant, Code = "620100" });
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            (await api.DeleteAsync($"api/Companies/MergeCompanies?stayingCompany={staying}&redundantCompany={redundant}")).EnsureSuccessStatusCode();

            server.ReadStore(s =>
            {
                // Only the redundant company disappears; the child company that named it as parent
                // survives. The names are sorted so the comparison does not depend on store order.
                Assert.Equal(new[] { "Acme A/S", "Acme Jylland" }, s.Companies.Select(c => c.Name).OrderBy(n => n).ToArray());
                // Assert.All passes trivially on an empty set; here it checks that the contact
                // added with the redundant company now names the staying one.
                Assert.All(s.Contacts, c => Assert.Equal(staying, c.EmployingCompany));
                Assert.Equal(staying, s.Activities.Single().Company);
                Assert.Equal(staying, s.InfoTags.Single().Company);
                Assert.Equal(staying, s.Companies.Single(c => c.Name == "Acme Jylland").ParentCompany);
                Assert.Equal("kept", s.CompanyUdefs.Single().String01);
                Assert.Equal(staying, s.CompanyNaces.Single().Company);
                // ReadStore takes a function with a result, so this assertion block returns a
                // dummy 0.
                return 0;
            });
        }

        [Fact]
        public async Task Merging_contacts_moves_activities_tags_and_reports_to_the_staying_one()
        {
            using var server = new ServerFixture();
            CompanySteps.AddCompany(server, "Acme A/S", "Ann Olsen", "Ann Olsen-Berg", "Per Hansen");
            // Ordering by last names makes the order of the three contacts fixed. Index 0 is the
            // contact whose manager is later pointed at the redundant one, 1 is the staying
            // contact and 2 the redundant one.
            Guid[] ids = server.ReadStore(s => s.Contacts.OrderBy(c => c.LastNames).Select(c => c.ID).ToArray());
            Guid per = ids[0], staying = ids[1], redundant = ids[2];
            server.ChangeStore(s =>
            {
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Call", Contact = redundant, Start = DateTime.UtcNow, Finish = DateTime.UtcNow });
                s.InfoTags.Add(new InfoTag { ID = Guid.NewGuid(), Text = "VIP", Contact = redundant });
                // A manager link from a third contact checks that references within the contact
                // table itself are moved too, not only those from other tables.
                s.Contacts.Find(per).Manager = redundant;
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            (await api.DeleteAsync($"api/Companies/MergeContacts?stayingContact={staying}&redundantContact={redundant}")).EnsureSuccessStatusCode();

            server.ReadStore(s =>
            {
                // Find returns null for a key that no longer exists, so this checks that the
                // redundant contact row is deleted.
                Assert.Null(s.Contacts.Find(redundant));
                Assert.Equal(staying, s.Activities.Single().Contact);
                Assert.Equal(staying, s.InfoTags.Single().Contact);
                Assert.Equal(staying, s.Contacts.Find(per).Manager);
                return 0;
            });
        }

        [Fact]
        public async Task Bulk_KAM_sets_the_braced_employee_on_the_posted_companies_and_contacts_only()
        {
            using var server = new ServerFixture();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S", "Ann Olsen");
            CompanySteps.AddCompany(server, "Beta ApS", "Per Hansen");
            // The employee id goes into the route wrapped in braces. In the interpolated strings
            // below, each tripled brace yields one literal brace around the Guid.
            Guid kam = Guid.NewGuid();
            server.ChangeStore(s => s.Employees.Add(new Employee { ID = kam, FirstNames = "Lis", LastNames = "Dahl" }));
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            Contact ann = server.ReadStore(s => s.Contacts.Single(c => c.FirstNames == "Ann"));

            (await api.PutAsJsonAsync($"api/Companies/UpdateCompanies/{{{kam}}}", new[] { new Company { ID = acme, Name = "Acme A/S" } })).EnsureSuccessStatusCode();
            (await api.PutAsJsonAsync($"api/contacts/UpdateContacts/{{{kam}}}", new[] { ann })).EnsureSuccessStatusCode();

            // Only the posted company and contact carry the new KAM. The second company and its
            // contact were never posted and stay unassigned, which is the "only" in the test's
            // name.
            Assert.Equal(new[] { "Acme A/S" }, server.ReadStore(s => s.Companies.Where(c => c.KAM == kam).Select(c => c.Name).ToArray()));
            Assert.Equal(new[] { "Ann" }, server.ReadStore(s => s.Contacts.Where(c => c.KAM == kam).Select(c => c.FirstNames).ToArray()));
        }

        [Fact]
        public async Task The_company_search_parameters_narrow_the_odata_set()
        {
            using var server = new ServerFixture();
            Guid customer = Guid.NewGuid();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S");
            Guid beta = CompanySteps.AddCompany(server, "Beta & Co");
            CompanySteps.AddCompany(server, "Gamma");
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            Employee me = await api.GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");
            server.ChangeStore(s =>
            {
                s.Relations.Add(new Relation { Id = customer, Name = "Customer" });
                s.Companies.Find(acme).RelationSec = customer;
                s.Companies.Find(beta).KAM = me.ID;
                s.InfoTags.Add(new InfoTag { ID = Guid.NewGuid(), Text = "VIP", Company = beta });
            });

            // Reads one OData page and returns the row names sorted, so each assertion compares
            // sets regardless of the order the server returns them in.
            async Task<string[]> Names(string query)
            {
                JsonElement page = await api.GetFromJsonAsync<JsonElement>("odata/odcompanies?$count=true&" + query);
                return page.GetProperty("value").EnumerateArray().Select(c => c.GetProperty("Name").GetString()).OrderBy(n => n).ToArray();
            }

            // The page escapes the text itself, so it arrives escaped twice.
            Assert.Equal(new[] { "Beta & Co" }, await Names("SearchText=" + Uri.EscapeDataString(Uri.EscapeDataString("beta &"))));
            // The info-text search ignores case: "vip" finds the company tagged "VIP".
            Assert.Equal(new[] { "Beta & Co" }, await Names("SearchInfoText=vip"));
            // Relation search filters on RelationSec; only one company was given the seeded
            // relation.
            Assert.Equal(new[] { "Acme A/S" }, await Names("SearchRelation=" + customer));
            // SearchMine=true keeps the companies whose KAM is the signed-in employee.
            // SearchMine=false applies no filter, so all three companies come back.
            Assert.Equal(new[] { "Beta & Co" }, await Names("SearchMine=true"));
            Assert.Equal(new[] { "Acme A/S", "Beta & Co", "Gamma" }, await Names("SearchMine=false"));
        }

        [Fact]
        public async Task Post_codes_and_register_numbers_are_looked_up_in_the_store()
        {
            using var server = new ServerFixture();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S");
            server.ChangeStore(s => { Company c = s.Companies.Find(acme); c.VAT = "12345678"; c.PNo = "1000"; });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            // Post codes are looked up in the store: nr matches the number and q a lowercase name
            // fragment. An unknown number gives an empty array, not an error status.
            Assert.Equal("Aarhus C", (await api.GetFromJsonAsync<Zipcode[]>("api/postnumre?nr=8000")).Single().navn);
            Assert.Equal("5000", (await api.GetFromJsonAsync<Zipcode[]>("api/postnumre?q=odense")).Single().nr);
            Assert.Empty(await api.GetFromJsonAsync<Zipcode[]>("api/postnumre?nr=0000"));
            // The register lookup needs both VAT and PNo to match. The same VAT with another PNo
            // answers 204 No Content, not 404.
            Assert.Equal(acme, (await api.GetFromJsonAsync<Company>("api/Companies/bycvrpno/12345678/1000")).ID);
            Assert.Equal(HttpStatusCode.NoContent, (await api.GetAsync("api/Companies/bycvrpno/12345678/2000")).StatusCode);
        }
            [Fact]
        public async Task The_ERP_account_is_the_finance_key_with_its_unpaid_invoices_or_none_as_the_enabled_ERP_frame_expects()
        {
            using var server = new ServerFixture();
            Guid acme = CompanySteps.AddCompany(server, "Acme A/S");
            Guid beta = CompanySteps.AddCompany(server, "Beta ApS");
            server.ChangeStore(s =>
            {
                s.Companies.Find(acme).FinanceKey = "1001";
                // Two invoices carry the company's finance key and one belongs to another debtor.
                // The balance must sum only the matching remainders: 250 + 100 = 350, leaving out
                // the 999.
                s.EconInvoices.Add(new EconInvoice { Number = 1, DebtorNumber = "1001", Remainder = 250m });
                s.EconInvoices.Add(new EconInvoice { Number = 2, DebtorNumber = "1001", Remainder = 100m });
                s.EconInvoices.Add(new EconInvoice { Number = 3, DebtorNumber = "2002", Remainder = 999m });
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            CompanyAccount account = await api.GetFromJsonAsync<CompanyAccount>("api/companyaccount/" + acme);
            Assert.Equal(("1001", "Acme A/S", 350m), (account.DebtorNumber, account.CompanyName, account.Balance.Value));
            Assert.Equal(HttpStatusCode.NoContent, (await api.GetAsync("api/companyaccount/" + beta)).StatusCode);
            // For a company without a finance key, the route answers 204 while this module is off
            // and 404 once it is enabled.
            server.ChangeStore(s => s.Modules.Find("BusinessCentralData").Enabled = true);
            Assert.Equal(HttpStatusCode.NotFound, (await api.GetAsync("api/companyaccount/" + beta)).StatusCode);
        }
    }
}
