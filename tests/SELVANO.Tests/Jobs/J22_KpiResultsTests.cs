/*
 * Tests KPI results. Shared builders make template IDs, rules and activities, and J23 also uses
 * them. The page test checks a rule's score and the pipeline chart figures. The API test fixes how
 * each result, goal and score is derived for Kim's active rules, using a worked number for each
 * rule.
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
    public class J22_KpiResultsTests
    {
        /// <summary>
        /// Maps a template name to its fixed template ID. Any other name throws ArgumentException.
        /// </summary>
        internal static Guid Template(string name) => name switch
        {
            "ACTIVITIES" => new Guid("6d1e0a40-2b1c-4e7f-9a30-5c8b1d2e1001"),
            "MEETINGS" => new Guid("6d1e0a40-2b1c-4e7f-9a30-5c8b1d2e1002"),
            "CALLS" => new Guid("6d1e0a40-2b1c-4e7f-9a30-5c8b1d2e1003"),
            "PIPELINE" => new Guid("6d1e0a40-2b1c-4e7f-9a30-5c8b1d2e1006"),
            "COMPANYPLAN" => new Guid("6d1e0a40-2b1c-4e7f-9a30-5c8b1d2e1011"),
            _ => throw new ArgumentException(name)
        };

        /// <summary>
        /// Builds an active rule named after its template. By default it counts over 30 days and
        /// has VisibleIndex 1. Goal and days may be null.
        /// </summary>
        internal static KpiRule Rule(string template, string text, decimal? goal, int? days = 30, bool active = true) => new KpiRule
        {
            Id = Guid.NewGuid(), Template = Template(template), Name = template, Text = text, Goal = goal, NumDays = days, Active = active, VisibleIndex = 1
        };

        /// <summary>
        /// Builds a one-hour activity that starts daysAgo days before now. Company and category are
        /// optional.
        /// </summary>
        internal static Activity Activity(Guid owner, int type, int daysAgo, Guid? company = null, Guid? category = null) => new Activity
        {
            ID = Guid.NewGuid(), Subject = "A", Type = type, Owner = owner, Company = company, Category = category,
            Start = DateTime.UtcNow.AddDays(-daysAgo), Finish = DateTime.UtcNow.AddDays(-daysAgo).AddHours(1)
        };

        [Fact]
        public async Task J22_KpiResults_show_the_pipeline_against_the_budget_and_the_score_of_each_rule()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                // Goal 4 against the two type 5 activities below; the type 2 activity is not a
                // meeting.
                s.KpiRules.Add(Rule("MEETINGS", "Meetings this month", 4));
                s.Activities.Add(Activity(Kim, 5, 2));
                s.Activities.Add(Activity(Kim, 5, 3));
                s.Activities.Add(Activity(Kim, 2, 3));
                // The seed's business year is 2025.
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Deal", KAM = Kim, EstimatedValue = 1234, wEstimatedValue = 617, CloseDate = new DateTime(2025, 6, 10) });
                s.SalesBudgets.Add(new SalesBudget { ID = Guid.NewGuid(), Owner = Kim, BudgetDate = new DateTime(2025, 6, 1), Budget = 5678 });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("kpi/results");

            app.WaitForAssertion(() =>
            {
                string row = app.Find("#GridKpi tbody tr").TextContent;
                Assert.Contains("Meetings this month", row);
                // 2 meetings out of a goal of 4 gives a score of 50.
                Assert.Contains("50", row);
            }, Wait);
            // The chart shows the opportunity's estimated and weighted values and the sales
            // budget.
            string chart = app.Find(".e-chart").TextContent;
            Assert.Contains("1234", chart);
            Assert.Contains("617", chart);
            Assert.Contains("5678", chart);
        }

        [Fact]
        public async Task J22_Kpi_score_is_the_result_against_the_goal_at_most_100_for_the_active_rules_of_the_employees_role()
        {
            using var server = new ServerFixture();
            Guid customer = Guid.NewGuid(), visit = Guid.NewGuid(), acme = Guid.NewGuid(), beta = Guid.NewGuid();
            // "Customers seen" has no goal and looks back 10 days. Its goal comes from the count
            // of Kim's companies with that relation. The rule with Profile 7 belongs to another
            // role and must not appear.
            KpiRule visits = Rule("ACTIVITIES", "Visits", 4), seen = Rule("COMPANYPLAN", "Customers seen", null, 10), other = Rule("CALLS", "Other role", 1);
            visits.ActivityCategory = visit;
            seen.CompanyRelation = customer;
            other.Profile = 7;
            server.ChangeStore(s =>
            {
                // The inactive rule and the other-role rule are left out, so four results remain.
                s.KpiRules.AddRange(visits, seen, other, Rule("CALLS", "Calls", 1), Rule("PIPELINE", "Pipeline", null, null), Rule("CALLS", "Inactive", 1, active: false));
                s.Companies.Add(new Company { ID = acme, Name = "Acme", KAM = Kim, RelationPrim = customer });
                s.Companies.Add(new Company { ID = beta, Name = "Beta", KAM = Kim, RelationSec = customer });
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Supplier", KAM = Kim });
                s.Activities.Add(Activity(Kim, 5, 1, acme, visit));
                s.Activities.Add(Activity(Kim, 5, 20, beta, Guid.NewGuid()));
                s.Activities.Add(Activity(Kim, 2, 2));
                s.Activities.Add(Activity(Kim, 2, 40));
                s.Activities.Add(Activity(Kim, 2, 3));
                s.Opportunities.Add(new Opportunity { ID = Guid.NewGuid(), Name = "Open", KAM = Kim, wEstimatedValue = 300 });
            });
            HttpClient api = server.CreateApiClient(await server.SignInAsync());

            var results = await api.GetFromJsonAsync<KpiResult[]>("api/kpiresults/" + Kim);

            // Calls: the calls 2 and 3 days ago fall inside 30 days, so 2 against a goal of 1 is
            // capped at 100. Customers seen: Acme and Beta carry the relation, so the goal is 2.
            // Only Acme was visited within 10 days, giving 1 of 2 = 50. Pipeline: the weighted
            // open value is 300, with no goal and no score. Visits: only the activity in the visit
            // category counts, giving 1 of 4 = 25.
            Assert.Equal(new[] { "Calls 2/1 100", "Customers seen 1/2 50", "Pipeline 300/ ", "Visits 1/4 25" },
                results.Select(r => $"{r.Text} {r.Result:0}/{r.Goal:0} {r.Score:0}").OrderBy(t => t));
        }
    }
}
