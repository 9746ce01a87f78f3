/*
 * Calls the server API directly, without the client, to pin down the organisation rules. These
 * cover which areas block deleting an employee, how owned records are counted and moved to a new
 * owner, and what the licence endpoint answers. They also cover how roles set by command appear in
 * a later sign-in, and that sequence settings are stored as sent. Each test builds its own server,
 * seeds the store and reads the outcome from API answers or from the store itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Rules
{
    /// <summary>
    /// The server stand-in's rules the organisation jobs (J47–J62) rest on, through its API.
    /// </summary>
    public class OrganisationRuleTests
    {
        /// <summary>
        /// Signs in to the given server and returns an HTTP client made for that sign-in, so each
        /// call in a test runs as the signed-in user.
        /// </summary>
        private static async Task<HttpClient> ApiAsync(ServerFixture server) => server.CreateApiClient(await server.SignInAsync());

        [Fact]
        public async Task Employee_delete_guard_names_each_area_that_refers_to_the_employee()
        {
            using var server = new ServerFixture();
            Guid anna = Guid.NewGuid(), team = Guid.NewGuid();
            // The Kim id is referred to from a contact, an opportunity, an activity party and a
            // team membership, while nothing refers to the second employee.
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = anna, FirstNames = "Anna", LastNames = "Holm" });
                s.Employees.Add(new Employee { ID = team, FirstNames = "Sales", LastNames = "(Team)", IsTeam = true });
                s.Contacts.Add(new Contact { ID = Guid.NewGuid(), FirstNames = "Bo", KAM = Kim });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Deal", KAM = Kim });
                s.ActivityParties.Add(new ActivityParty { ID = Guid.NewGuid(), Employee = Kim });
                s.EmployeeTeams.Add(new EmployeeTeam { Team = team, Employee = Kim });
            });
            HttpClient api = await ApiAsync(server);

            // Each referring area is named once, and the list comparison also fixes the order,
            // which is the server's own and not the seed's. The id is sent wrapped in braces, so
            // the route accepts that form.
            Assert.Equal(new[] { "Contacts", "Activities", "Opportunities", "Teams" },
                await api.GetFromJsonAsync<List<string>>("api/Employees/checkdata/{" + Kim + "}"));
            // An employee nothing refers to gets an empty list.
            Assert.Empty(await api.GetFromJsonAsync<List<string>>("api/Employees/checkdata/" + anna));
        }

        [Fact]
        public async Task Ownership_counts_only_what_is_open_and_the_move_takes_one_area()
        {
            using var server = new ServerFixture();
            Guid anna = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Employees.Add(new Employee { ID = anna, FirstNames = "Anna", LastNames = "Holm" });
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme", KAM = Kim });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Open", KAM = Kim });
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Won", KAM = Kim, Closed = true });
                s.Leads.Add(new Lead { id = Guid.NewGuid(), owner = Kim, closed = true });
                s.Campaigns.Add(new Campaign { ID = Guid.NewGuid(), Subject = "Spring", Owner = Kim, Active = true });
            });
            HttpClient api = await ApiAsync(server);

            EmployeeChangeCount count = await api.GetFromJsonAsync<EmployeeChangeCount>("api/employees/count/" + Kim);
            // Worked count: the closed opportunity and the closed lead are left out, giving 1
            // company, 1 opportunity, 0 open leads and 1 active campaign.
            Assert.Equal((1, 1, 0, 1), (count.NoCompanies, count.NoOpportunities, count.NoOpenLeads, count.NoOpenCamp));

            // The last path segment names the count field of the area to move, and the answer
            // carries a count where opportunities are now 0.
            HttpResponseMessage moved = await api.PutAsync($"api/employees/changeowner/{Kim}/{anna}/NoOpportunities", null);
            Assert.Equal(0, (await moved.Content.ReadFromJsonAsync<EmployeeChangeCount>()).NoOpportunities);
            // Only the open opportunity changes owner, and the closed one stays where it was; the
            // owner is read back through the navigation property.
            Assert.Equal(new[] { "Open Anna", "Won Kim" },
                server.ReadStore(s => s.Opportunities.OrderBy(o => o.Name).Select(o => o.Name + " " + o.KAMNavigation.FirstNames).ToArray()));
            // Moving to an employee id that does not exist answers NotFound.
            Assert.Equal(HttpStatusCode.NotFound, (await api.PutAsync($"api/employees/changeowner/{Kim}/{Guid.NewGuid()}/NoCompanies", null)).StatusCode);
        }

        [Fact]
        public async Task Licence_server_refuses_whatever_the_store_and_settings_hold()
        {
            using var server = new ServerFixture().With("Licence:Key", "any-key").With("Licence:Seats", "50");
            server.ChangeStore(s => s.AspNetUsers.Add(new AspNetUser { Id = "eva", UserName = "eva@example.com", Active = true }));
            HttpClient api = await ApiAsync(server);

            Licenseinfo licence = await api.GetFromJsonAsync<Licenseinfo>("api/licenseinfo");

            // Although a key, a seat count and an active user are present, the answer has licence
            // number 0, an end date not after its start and no trial flag set to true.
            Assert.Equal(0, licence.LicenseNumber);
            Assert.False(licence.EndDate > licence.StartDate);
            Assert.NotEqual(true, licence.Trial);
        }

        [Fact]
        public async Task User_roles_set_through_the_sign_in_service_are_the_roles_the_sign_in_issues()
        {
            using var server = new ServerFixture().With("SignIn:UserName", "eva@example.com");
            server.ChangeStore(s =>
            {
                s.AspNetUsers.Add(new AspNetUser { Id = "eva", UserName = "eva@example.com", Active = true });
                s.AspNetUserRoles.Add(new AspNetUserRole { UserId = "eva", RoleId = "90" });
                s.AspNetUsers.Add(new AspNetUser { Id = "ole", UserName = "ole@example.com" });
                s.AspNetUserRoles.Add(new AspNetUserRole { UserId = "ole", RoleId = "90" });
            });
            HttpClient api = await ApiAsync(server);

            // Unknown role ids are dropped; the user's roles are replaced.
            await api.PostAsJsonAsync("api/commands", new Command { CommandId = "setuserroles", Parameters = "eva", Body = "90;15;99;" });
            // Roles reach the token at sign-in, so a fresh sign-in is needed before the changed
            // roles can be read from the claims.
            await server.SignInAsync();
            // Three ids go in and exactly two role names come out; they are sorted because claim
            // order is not part of the rule.
            Assert.Equal(new[] { "SalesMgr", "User" },
                server.IdTokenClaims.GetProperty("http://schemas.microsoft.com/ws/2008/06/identity/claims/role").EnumerateArray().Select(r => r.GetString()).OrderBy(r => r).ToArray());

            // Removing the user must delete both its user row and every role row that points at
            // it.
            await api.PostAsJsonAsync("api/commands", new Command { CommandId = "removeuser", Parameters = "ole", Body = "90;" });
            Assert.DoesNotContain("ole", server.ReadStore(s => s.AspNetUsers.Select(u => u.Id).ToArray()));
            Assert.DoesNotContain(server.ReadStore(s => s.AspNetUserRoles.ToArray()), r => r.UserId == "ole");

            // An invitation to another organisation is refused.
            HttpResponseMessage invite = await api.PostAsJsonAsync("api/AuthZero/InviteUser", new { email = "x@example.com", orgname = "Other", org_id = "org_other" });
            Assert.Equal(HttpStatusCode.BadRequest, invite.StatusCode);
        }

        [Fact]
        public async Task Sequence_format_and_next_numbers_are_stored_as_the_page_sends_them()
        {
            using var server = new ServerFixture();
            HttpClient api = await ApiAsync(server);

            SequenceFormat format = await api.GetFromJsonAsync<SequenceFormat>("api/SequenceFormatting/GetSequenceFormat");
            format.UseQuoteNumber = true;
            format.QuoteFormat = "T{0:0000}";
            (await api.PutAsJsonAsync($"api/SequenceFormatting/PutSequenceFormat/{format.ID}", format)).EnsureSuccessStatusCode();
            List<SequenceNumbers> numbers = await api.GetFromJsonAsync<List<SequenceNumbers>>("api/sequencenumbers");
            numbers.Single(n => n.area == "quote").nextid = 200;
            (await api.PutAsJsonAsync("api/sequencenumbers", numbers)).EnsureSuccessStatusCode();

            SequenceFormat stored = await api.GetFromJsonAsync<SequenceFormat>("api/SequenceFormatting/GetSequenceFormat");
            Assert.Equal((true, "T{0:0000}"), (stored.UseQuoteNumber, stored.QuoteFormat));
            // Sorted by area, the expected list shows the untouched counters still at 1 and the
            // quote counter stored as 200.
            Assert.Equal(new[] { "opportunity 1", "project 1", "quote 200" },
                (await api.GetFromJsonAsync<List<SequenceNumbers>>("api/sequencenumbers")).OrderBy(n => n.area).Select(n => n.area + " " + n.nextid).ToArray());
        }
    }
}
