/*
 * Tests campaigns and their targets. Each test gets a fresh server, seeded by Seed where needed.
 * One test drives the browse page to create a campaign and add two companies, and one checks the
 * form's required subject. The rest call the API and the campaign commands to check target counts,
 * duplicates and phoner assignment. NewCampaignAsync posts a campaign and returns the id the
 * server answers.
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
using static SELVANO.Tests.Support.CampaignSteps;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J12_CampaignTests
    {
        /// <summary>
        /// Fixed for the class run; each test seeds them into its own new ServerFixture, so the ids
        /// are never stored twice in one store.
        /// </summary>
        private static readonly Guid Acme = Guid.NewGuid(), Beta = Guid.NewGuid(), Ann = Guid.NewGuid(), Bo = Guid.NewGuid();

        /// <summary>
        /// Two companies (Acme with the user as KAM, Beta without) and two contacts of Acme (Ann with no KAM).
        /// </summary>
        private static void Seed(ServerFixture server) => server.ChangeStore(s =>
        {
            s.Companies.Add(new Company { ID = Acme, Name = "Acme A/S", KAM = Kim });
            s.Companies.Add(new Company { ID = Beta, Name = "Beta ApS" });
            s.Contacts.Add(new Contact { ID = Ann, FirstNames = "Ann", LastNames = "Holm", FullName = "Ann Holm", EmployingCompany = Acme });
            s.Contacts.Add(new Contact { ID = Bo, FirstNames = "Bo", LastNames = "Lund", FullName = "Bo Lund", EmployingCompany = Acme });
        });

        [Fact]
        public async Task J12_Campaigns_create_one_and_add_two_companies_as_targets()
        {
            using var server = new ServerFixture();
            Seed(server);
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("campaign/browse");

            Click(app, "#add");
            Change(app, "#name", "Spring mailing");
            await ClickAndWaitAsync(app, "input[type='submit']");
            // The menu acts on the campaign the view has loaded.
            app.WaitForAssertion(() => Assert.Equal("Spring mailing", app.Find("h3").TextContent), Wait);
            // Opens the add-companies-by-criteria dialog and ticks both seeded companies.
            Click(app, "#addcompaniesbycriteria a");
            Tick(app, "#GridCampaignAddCompany", "Acme A/S");
            Tick(app, "#GridCampaignAddCompany", "Beta ApS");
            // Adds the ticked companies as targets of the loaded campaign.
            Click(app, "input.btn-success");

            // The confirmation counts the two companies added.
            app.WaitForAssertion(() => Assert.Contains("2 AddedToCampaign.", app.Markup), Wait);
            // Targets are matched to the campaign by subject and mapped to company names, then
            // sorted.
            Assert.Equal(new[] { "Acme A/S", "Beta ApS" }, server.ReadStore(s => s.CampaignTargets
                .Where(t => s.Campaigns.Any(c => c.ID == t.Campaign && c.Subject == "Spring mailing"))
                .Select(t => s.Companies.First(c => c.ID == t.Company).Name).OrderBy(n => n).ToArray()));
        }

        [Fact]
        public async Task J12_Campaigns_form_refuses_a_campaign_without_subject()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("campaign/edit/new");

            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The Subject field is required.", app.Find(".validation-message").TextContent), Wait);
            // Refused by validation, so nothing reaches the store.
            Assert.Empty(server.ReadStore(s => s.Campaigns.ToArray()));
        }

        [Fact]
        public async Task J12_Campaigns_targets_are_added_once_and_removed_with_their_counts()
        {
            using var server = new ServerFixture();
            Seed(server);
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            string campaign = await NewCampaignAsync(api);

            // The answers read as counts: Acme is added (1;0); then, with Beta, only Beta is new
            // while Acme is already there (1;1).
            Assert.Equal("1;0", await CommandAsync(api, "addcompaniestocampaign", Body(Acme), campaign));
            Assert.Equal("1;1", await CommandAsync(api, "addcompaniestocampaign", Body(Acme, Beta), campaign));
            // Ann takes over Acme's company target, Bo gets one of his own, then both are there already.
            Assert.Equal("1;0;1", await CommandAsync(api, "addcontactstocampaign", Body(Ann, Bo), campaign));
            // The third field counts company targets taken over; the repeat adds nothing and
            // counts both contacts as present.
            Assert.Equal("0;2;0", await CommandAsync(api, "addcontactstocampaign", Body(Ann, Bo), campaign));
            // Acme's target is now Ann's, plus Bo's and Beta's: three in all.
            Assert.Equal(3, server.ReadStore(s => s.CampaignTargets.Count()));

            // Bo's own target goes, and the answer is the count removed.
            Assert.Equal("1", await CommandAsync(api, "removecontactsfromcampaign", Body(Bo), campaign));
            // Removing the two companies takes the remaining two targets, Ann's under Acme and
            // Beta's.
            Assert.Equal("2;", await CommandAsync(api, "removecompaniesfromcampaign", Body(Acme, Beta), campaign));
            Assert.Empty(server.ReadStore(s => s.CampaignTargets.ToArray()));
        }

        [Fact]
        public async Task J12_Campaigns_a_target_posted_twice_answers_the_empty_id()
        {
            using var server = new ServerFixture();
            Seed(server);
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            Guid campaign = Guid.Parse(await NewCampaignAsync(api));
            var target = new CampaignTarget { Campaign = campaign, Company = Acme, Contact = Ann };

            // Posting the same campaign, company and contact twice stores one target; the second
            // answer is the empty id instead of a new one.
            Guid first = await (await api.PostAsJsonAsync("api/campaigntargets", target)).Content.ReadFromJsonAsync<Guid>();
            Guid second = await (await api.PostAsJsonAsync("api/campaigntargets", target)).Content.ReadFromJsonAsync<Guid>();

            Assert.NotEqual(Guid.Empty, first);
            Assert.Equal(Guid.Empty, second);
            Assert.Single(server.ReadStore(s => s.CampaignTargets.ToArray()));
        }

        [Fact]
        public async Task J12_Campaigns_phoner_becomes_the_kam_another_employee_or_none()
        {
            using var server = new ServerFixture();
            Seed(server);
            Guid other = Guid.NewGuid();
            server.ChangeStore(s => s.Employees.Add(new Employee { ID = other, FirstNames = "Eva", LastNames = "Dahl", FullName = "Eva Dahl", IsVisible = true }));
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            string campaign = await NewCampaignAsync(api);
            await CommandAsync(api, "addcompaniestocampaign", Body(Acme, Beta), campaign);
            Guid[] targets = server.ReadStore(s => s.CampaignTargets.Select(t => t.ID).ToArray());
            // Lists each target's phoner, with Acme's first.
            Guid?[] Phoners() => server.ReadStore(s => s.CampaignTargets.OrderBy(t => t.Company == Acme ? 0 : 1).Select(t => t.ActionOwner).ToArray());

            await CommandAsync(api, "changephonertokam", Body(targets), campaign);
            // Acme's KAM is Kim; Beta has none, so its phoner becomes null.
            Assert.Equal(new Guid?[] { Kim, null }, Phoners());

            // Here the parameter is the employee to assign, not the campaign.
            await CommandAsync(api, "changephonerfortargets", Body(targets), other.ToString());
            Assert.Equal(new Guid?[] { other, other }, Phoners());

            await CommandAsync(api, "removephonerfortargets", Body(targets[0]), campaign);
            // targets[0] may be either company's target, in the order the store returned them, so
            // the check counts nulls rather than naming one.
            Assert.Single(Phoners(), p => p == null);
        }

        private static async Task<string> NewCampaignAsync(HttpClient api)
        {
            // The server's answer is the new campaign's id as a JSON string; the target test
            // parses it to a Guid.
            HttpResponseMessage answer = await api.PostAsJsonAsync("api/campaigns", new Campaign { Subject = "Spring mailing" });
            return await answer.Content.ReadFromJsonAsync<string>();
        }
    }
}
