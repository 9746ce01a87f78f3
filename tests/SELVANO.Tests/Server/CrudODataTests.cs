/*
 * Checks the API's generic CRUD and OData behaviour against one ServerFixture that IClassFixture
 * shares across every test in the class. Because the store is shared, each test seeds rows with
 * fresh Guids or distinct names and filters on them. That keeps the results independent of which
 * tests ran earlier.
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
    public class CrudODataTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public CrudODataTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task Posting_a_company_answers_its_new_id_as_a_json_string_and_a_braced_upper_case_get_reads_it_back_with_its_kam()
        {
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            Employee me = await api.GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");

            // KAMNavigation holds an employee that exists nowhere. The last assertion checks that
            // the server stores only the KAM key and inserts no row for the navigation object.
            HttpResponseMessage posted = await api.PostAsJsonAsync("api/companies", new Company
            {
                Name = "Posted A/S",
                KAM = me.ID,
                KAMNavigation = new Employee { ID = Guid.NewGuid(), FirstNames = "Not", LastNames = "Stored" }
            });
            string answer = await posted.Content.ReadAsStringAsync();

            // The new id comes back as a JSON string, so the body starts with a quote, and the
            // quotes are stripped before the Guid is parsed.
            Assert.StartsWith("\"", answer);
            var id = new Guid(answer.Replace("\"", ""));
            // The id is read back upper-cased and in braces, checking that the route accepts that
            // form.
            Company read = await api.GetFromJsonAsync<Company>("/api/Companies/{" + id.ToString().ToUpperInvariant() + "}");
            Assert.Equal("Posted A/S", read.Name);
            Assert.Equal(me.FullName, read.KAMNavigation.FullName);
            Assert.False(server.ReadStore(store => store.Employees.Any(e => e.FirstNames == "Not")));
        }

        [Fact]
        public async Task A_missing_udef_row_answers_404_until_the_client_posts_it()
        {
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            var companyId = Guid.NewGuid();

            // %7B and %7D are URL-escaped braces; after the post, the same route is called with
            // literal braces.
            HttpResponseMessage missing = await api.GetAsync($"api/companyudef/%7B{companyId}%7D");
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);

            (await api.PostAsJsonAsync("api/companyudef", new CompanyUdef { CompanyId = companyId })).EnsureSuccessStatusCode();
            CompanyUdef read = await api.GetFromJsonAsync<CompanyUdef>($"api/companyudef/{{{companyId}}}");
            Assert.Equal(companyId, read.CompanyId);
        }

        [Fact]
        public async Task A_campaign_target_that_repeats_another_is_not_added_and_answers_the_empty_guid()
        {
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            // Posting the same campaign and company pair twice: the first answer is a new id, the
            // second is Guid.Empty, and only one row is stored.
            var target = new CampaignTarget { Campaign = Guid.NewGuid(), Company = Guid.NewGuid() };

            string first = await (await api.PostAsJsonAsync("api/campaigntargets", target)).Content.ReadAsStringAsync();
            string second = await (await api.PostAsJsonAsync("api/campaigntargets", target)).Content.ReadAsStringAsync();

            Assert.NotEqual(Guid.Empty, new Guid(first.Replace("\"", "")));
            Assert.Equal(Guid.Empty, new Guid(second.Replace("\"", "")));
            Assert.Equal(1, server.ReadStore(store => store.CampaignTargets.Count(t => t.Campaign == target.Campaign)));
        }

        [Fact]
        public async Task An_odata_read_combines_the_url_filter_the_grid_filter_and_the_added_params_then_sorts_pages_and_counts()
        {
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            Employee me = await api.GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");
            server.ChangeStore(store =>
            {
                // Three of the five companies pass both filters (name starts with "Odata", city
                // starts with "aa") and have the user as KAM: Alpha, Beta and Gamma. Delta has no
                // KAM, and Epsilon's city does not match.
                store.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Odata Alpha", City = "Aarhus", KAM = me.ID });
                store.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Odata Beta", City = "Aalborg", KAM = me.ID });
                store.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Odata Gamma", City = "Aabenraa", KAM = me.ID });
                store.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Odata Delta", City = "Aarhus" });
                store.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Odata Epsilon", City = "Odense", KAM = me.ID });
            });

            // Two $filter parameters and SearchMine are combined, and $expand and $select use
            // lowercase names. Sorting names descending gives Gamma, Beta, Alpha; $skip=1 and
            // $top=1 then leave Beta, while @odata.count reports 3, the total before paging.
            JsonElement page = await api.GetFromJsonAsync<JsonElement>(
                "odata/odcompanies?$expand=countrynavigation, kamnavigation($select=fullname)&$filter=startswith(Name,'Odata')"
                + "&$filter=" + Uri.EscapeDataString("(startswith(tolower(city),'aa'))")
                + "&$orderby=name%20desc&$skip=1&$top=1&$count=true&SearchMine=true");

            Assert.Equal(3, page.GetProperty("@odata.count").GetInt32());
            JsonElement row = Assert.Single(page.GetProperty("value").EnumerateArray());
            Assert.Equal("Odata Beta", row.GetProperty("Name").GetString());
            Assert.Equal(me.FullName, row.GetProperty("KAMNavigation").GetProperty("FullName").GetString());
        }
    }
}
