// Stand-in for the CRM server's dashboard, KPI, report and ERP analysis routes, computed from the store: the
// dashboard panels' figures for the employee in the route, the stored panel layouts, the KPI rules evaluated over
// activities and opportunities, the report definitions the caller's roles allow, and the ERP invoice lines of the
// store (which stands in for the outside ERP) summed for the pivot.
using System.Globalization;
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Enum;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class DashboardEndpoints
    {
        /// <summary>
        /// The days the activity-level panel shows (its id, ACTLEV37, names them) and the weeks one speed
        /// reading spans.
        /// </summary>
        private const int ActivityLevelDays = 37;
        private const int SpeedWeeks = 4;

        /// <summary>
        /// A panel of the layout as the client's dashboard layout serializes it.
        /// </summary>
        private record Panel(string Id, int Column, int Row, int SizeX, int SizeY, bool Enabled);

        /// <summary>
        /// The layout of an employee who has stored none (or has reset it): every panel the client draws.
        /// </summary>
        private static readonly Panel[] DefaultPanels =
        {
            new Panel("MDAY0", 0, 0, 4, 4, true),
            new Panel("ACTLEV37", 4, 0, 4, 4, true),
            new Panel("SPEED", 8, 0, 4, 4, true),
            new Panel("FUNNEL", 0, 4, 4, 4, true),
            new Panel("COMPACT10", 4, 4, 4, 4, true),
            new Panel("TOPFCAST", 8, 4, 4, 4, true),
            new Panel("CONTACTLEV", 0, 8, 6, 4, true),
            new Panel("ACTPLAN", 6, 8, 6, 4, true)
        };

        public static void MapDashboardApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            api.MapGet("/Dashboards/GetDashboardPanels/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                string stored = store.Dashboards.AsNoTracking().FirstOrDefault(d => d.Employee == employee)?.PanelsList;
                return Results.Content(stored ?? JsonSerializer.Serialize(DefaultPanels), "application/json");
            });

            // The employee's layout as the editor serialized it.
            api.MapPut("/Dashboards/{id}", async (string id, [FromBody] JsonElement panels, CrmStore store) =>
            {
                if (!Guid.TryParse(id, out Guid employee))
                {
                    return Results.NotFound();
                }
                Dashboard dashboard = store.Dashboards.FirstOrDefault(d => d.Employee == employee);
                if (dashboard == null)
                {
                    store.Dashboards.Add(dashboard = new Dashboard { Employee = employee });
                }
                dashboard.PanelsList = panels.GetRawText();
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Back to the default layout: the stored one goes.
            api.MapPut("/Dashboards/ResetDashboard", async ([FromBody] Guid employee, CrmStore store) =>
            {
                store.Dashboards.RemoveRange(store.Dashboards.Where(d => d.Employee == employee));
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            api.MapGet("/Dashboards/GetMyActivities/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                DateTime today = DateTime.UtcNow.Date;
                return Results.Json(store.Activities.AsNoTracking()
                    .Where(a => a.Owner == employee && a.Start >= today && a.Start < today.AddDays(1))
                    .OrderBy(a => a.Start).ToList());
            });

            api.MapGet("/Dashboards/GetActivityLevels/{id}", (string id, CrmStore store) =>
                Results.Json(ActivityLevels(store, Employee(id), DateTime.UtcNow)));

            api.MapGet("/Dashboards/GetSpeed/{id}", (string id, CrmStore store) =>
                Results.Json(Speed(store, Employee(id), DateTime.UtcNow)));

            api.MapGet("/Dashboards/GetFunnelData/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                return Results.Json(Funnel(store, employee).Select(band => new { Employee_id = employee, EstimatedValue = band.Value, Pentile = band.Key }));
            });

            // The companies the employee has had most activities with, most first.
            api.MapGet("/Dashboards/GetCompanyActivities/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                var counts = store.Activities.AsNoTracking()
                    .Where(a => a.Owner == employee && a.Company != null)
                    .GroupBy(a => a.Company.Value)
                    .Select(g => new { Company = g.Key, Count = g.Count() })
                    .OrderByDescending(c => c.Count).Take(10).ToList();
                var names = store.Companies.AsNoTracking().Where(c => counts.Select(n => n.Company).Contains(c.ID)).ToDictionary(c => c.ID, c => c.Name);
                return Results.Json(counts.Select(c => new DashActivityOnCompany
                {
                    Employee = employee,
                    Company = c.Company,
                    CompanyName = names.GetValueOrDefault(c.Company),
                    Count = c.Count
                }).ToList());
            });

            // The contacts the employee has had activities with, counted by the whole months since the last one.
            api.MapGet("/Dashboards/GetContactActivityLevels/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                DateTime now = DateTime.UtcNow;
                var last = store.Activities.AsNoTracking()
                    .Where(a => a.Owner == employee && a.Contact != null && a.Start <= now)
                    .GroupBy(a => a.Contact)
                    .Select(g => g.Max(a => a.Start)).ToList();
                return Results.Json(last
                    .GroupBy(start => (now.Year - start.Year) * 12 + now.Month - start.Month - (now.Day < start.Day ? 1 : 0))
                    .OrderBy(g => g.Key)
                    .Select(g => new DashContactActivityLevel { Employee = employee, Month = g.Key, Count = g.Count() })
                    .ToList());
            });

            // The employee's open activities ahead, counted by the weeks from now they start in.
            api.MapGet("/Dashboards/GetPlannedActivityLevels/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                DateTime today = DateTime.UtcNow.Date;
                return Results.Json(store.Activities.AsNoTracking()
                    .Where(a => a.Owner == employee && !a.Completed && a.Start >= today)
                    .Select(a => a.Start).ToList()
                    .GroupBy(start => (start.Date - today).Days / 7)
                    .OrderBy(g => g.Key)
                    .Select(g => new DashActivityPlannedLevel { Employee = employee, Week = g.Key, Count = g.Count() })
                    .ToList());
            });

            // The employee's ten largest open opportunities.
            api.MapGet("/Dashboards/GetTop10Forecast/{id}", (string id, CrmStore store) =>
            {
                Guid employee = Employee(id);
                return Results.Json(store.Opportunities.AsNoTracking()
                    .Where(o => o.KAM == employee && !o.Closed)
                    .OrderByDescending(o => o.EstimatedValue).Take(10)
                    .Select(o => new DashTop10Forecast { Employee = employee, Opportunity = o.ID, Name = o.Name, EstimatedValue = o.EstimatedValue })
                    .ToList());
            });

            api.MapGet("/kpiresults", (CrmStore store) => Results.Json(KpiResults(store, null, DateTime.UtcNow)));

            api.MapGet("/kpiresults/{id}", (string id, CrmStore store) => Results.Json(KpiResults(store, Employee(id), DateTime.UtcNow)));

            api.MapGet("/KpiTemplates/GetKpiTemplates", (CrmStore store) =>
                Results.Json(store.KpiTemplates.AsNoTracking().Where(t => t.Category == "kpi").OrderBy(t => t.Name).ToList()));

            api.MapGet("/KpiTemplates/GetPlanTemplates", (CrmStore store) =>
                Results.Json(store.KpiTemplates.AsNoTracking().Where(t => t.Category == "pg").OrderBy(t => t.Name).ToList()));

            // The report definitions one of the caller's roles is named in.
            api.MapGet("/reports", (ClaimsPrincipal user, CrmStore store) =>
            {
                var roles = store.FindUser(user.Identity.Name)?.AspNetUserRoles.Select(r => r.Role.Name).ToHashSet(StringComparer.OrdinalIgnoreCase) ?? new HashSet<string>();
                return Results.Json(store.Reports.AsNoTracking().AsEnumerable()
                    .Where(r => r.Roles.Split(';', StringSplitOptions.RemoveEmptyEntries).Any(roles.Contains))
                    .OrderBy(r => r.ID).ToList());
            });

            api.MapGet("/viewSalesInvoiceLinesPivot", (CrmStore store) => Results.Json(InvoiceLinesPivot(store)));

            // The vendor's report catalogue is the one a new tenant gets (seed.json): what the store lacks is added.
            Commands.On("getnewreports", async (command, store, user) =>
            {
                var options = new JsonSerializerOptions();
                Json.Configure(options);
                using JsonDocument seed = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
                var known = store.Reports.Select(r => r.ID).ToHashSet();
                var added = seed.RootElement.GetProperty(nameof(CrmStore.Reports)).EnumerateArray()
                    .Select(r => r.Deserialize<Report>(options))
                    .Where(r => !known.Contains(r.ID)).ToList();
                store.Reports.AddRange(added);
                await store.SaveChangesAsync();
                return added.Count.ToString(CultureInfo.InvariantCulture);
            });
        }

        /// <summary>
        /// The employee id of a route (plain or in braces); Guid.Empty when it is none.
        /// </summary>
        private static Guid Employee(string id)
        {
            return Guid.TryParse(id, out Guid employee) ? employee : Guid.Empty;
        }

        /// <summary>
        /// Per day of the last 37 (today included) on which the employee has any: the meetings, phone calls
        /// and e-mails that start that day.
        /// </summary>
        internal static List<DashActivityLevel> ActivityLevels(CrmStore store, Guid employee, DateTime now)
        {
            DateTime from = now.Date.AddDays(1 - ActivityLevelDays);
            DateTime to = now.Date.AddDays(1);
            int meeting = (int)enumActivityType.Meeting, call = (int)enumActivityType.PhoneCall, mail = (int)enumActivityType.Email;
            return store.Activities.AsNoTracking()
                .Where(a => a.Owner == employee && a.Start >= from && a.Start < to && (a.Type == meeting || a.Type == call || a.Type == mail))
                .Select(a => new { a.Start, a.Type }).ToList()
                .GroupBy(a => a.Start.Date)
                .OrderBy(g => g.Key)
                .Select(g => new DashActivityLevel
                {
                    Employee = employee,
                    Day = g.Key,
                    CountMeeting = g.Count(a => a.Type == meeting),
                    CountPhoneCall = g.Count(a => a.Type == call),
                    CountMail = g.Count(a => a.Type == mail)
                }).ToList();
        }

        /// <summary>
        /// Activities per four weeks: ActualSpeed those of the last four weeks, BaseSpeed the mean of the twelve
        /// weeks before them, PlannedSpeed the open ones of the next four weeks.
        /// </summary>
        internal static DashSpeed Speed(CrmStore store, Guid employee, DateTime now)
        {
            DateTime today = now.Date;
            var starts = store.Activities.AsNoTracking().Where(a => a.Owner == employee).Select(a => new { a.Start, a.Completed }).ToList();
            DateTime actualFrom = today.AddDays(-7 * SpeedWeeks), baseFrom = actualFrom.AddDays(-7 * 3 * SpeedWeeks), plannedTo = today.AddDays(7 * SpeedWeeks);
            return new DashSpeed
            {
                Employee = employee,
                BaseSpeed = starts.Count(a => a.Start >= baseFrom && a.Start < actualFrom) / 3,
                ActualSpeed = starts.Count(a => a.Start >= actualFrom && a.Start < today),
                PlannedSpeed = starts.Count(a => !a.Completed && a.Start >= today && a.Start < plannedTo)
            };
        }

        /// <summary>
        /// The value of the employee's open opportunities by probability band: band 1 holds a weight under 20 %,
        /// band 2 under 40 % ... band 5 80 % and over. Bands without opportunities are left out.
        /// </summary>
        internal static SortedDictionary<int, double> Funnel(CrmStore store, Guid employee)
        {
            var bands = new SortedDictionary<int, double>();
            foreach (var o in store.Opportunities.AsNoTracking().Where(o => o.KAM == employee && !o.Closed).Select(o => new { o.Weight, o.EstimatedValue }).ToList())
            {
                int band = Math.Clamp((int)Math.Floor(o.Weight * 5) + 1, 1, 5);
                bands[band] = bands.GetValueOrDefault(band) + (double)o.EstimatedValue;
            }
            return bands;
        }

        /// <summary>
        /// The active KPI rules (in VisibleIndex order) evaluated for each employee (not teams) whose role the rule
        /// names, or everyone when it names none; only <paramref name="employee"/> when given. The rule's template
        /// (its Name) says what is counted:
        /// ACTIVITIES, MEETINGS, CALLS: the employee's activities (of the rule's category, if any) started in the
        /// last NumDays days; NEWOPPS: opportunities the employee is KAM of created in the last NumDays days;
        /// WONVALUE: value of those won in the business year; PIPELINE: weighted value of the open ones;
        /// the plans COMPANYPLAN, CONTACTPLAN: of the companies (of the rule's relation) / contacts the employee is
        /// KAM of, those with an activity (of the rule's category) in the last NumDays days, against all of them as
        /// the goal. Score is the result as a percentage of the goal, at most 100; none without a goal.
        /// </summary>
        internal static List<KpiResult> KpiResults(CrmStore store, Guid? employee, DateTime now)
        {
            var rules = store.KpiRules.AsNoTracking().Include(r => r.TemplateNavigation)
                .Where(r => r.Active == true).OrderBy(r => r.VisibleIndex).ToList();
            var employees = store.Employees.AsNoTracking().Where(e => !e.IsTeam && (employee == null || e.ID == employee)).OrderBy(e => e.FullName).ToList();
            SettingsGlobal settings = store.SettingsGlobals.AsNoTracking().OrderBy(s => s.Id).FirstOrDefault();
            DateTime yearStart = settings != null && settings.BusinessYearStartYear > 0
                ? new DateTime(settings.BusinessYearStartYear, Math.Clamp(settings.BusinessYearStartMonth, 1, 12), 1, 0, 0, 0, DateTimeKind.Utc)
                : new DateTime(now.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var results = new List<KpiResult>();
            foreach (Employee e in employees)
            {
                foreach (KpiRule rule in rules.Where(r => r.Profile == null || r.Profile == e.EmployeeRole))
                {
                    DateTime from = rule.NumDays is int days ? now.AddDays(-days) : yearStart;
                    decimal? goal = rule.Goal;
                    decimal result;
                    switch (rule.TemplateNavigation?.Name)
                    {
                        case "ACTIVITIES":
                            result = Activities(store, e.ID, rule, from, now).Count();
                            break;
                        case "MEETINGS":
                            result = Activities(store, e.ID, rule, from, now).Count(a => a.Type == (int)enumActivityType.Meeting);
                            break;
                        case "CALLS":
                            result = Activities(store, e.ID, rule, from, now).Count(a => a.Type == (int)enumActivityType.PhoneCall);
                            break;
                        case "NEWOPPS":
                            result = store.Opportunities.Count(o => o.KAM == e.ID && o.CreatedOn >= from && o.CreatedOn <= now);
                            break;
                        case "WONVALUE":
                            DateTime yearEnd = yearStart.AddYears(1);
                            result = store.Opportunities.Where(o => o.KAM == e.ID && o.Closed && !o.Lost && o.CloseDate >= yearStart && o.CloseDate < yearEnd)
                                .Select(o => o.EstimatedValue).AsEnumerable().Sum();
                            break;
                        case "PIPELINE":
                            result = store.Opportunities.Where(o => o.KAM == e.ID && !o.Closed).Select(o => o.wEstimatedValue).AsEnumerable().Sum();
                            break;
                        case "COMPANYPLAN":
                        {
                            var companies = store.Companies.Where(c => c.KAM == e.ID && (rule.CompanyRelation == null || c.RelationPrim == rule.CompanyRelation || c.RelationSec == rule.CompanyRelation)).Select(c => (Guid?)c.ID).ToList();
                            goal = companies.Count;
                            result = Activities(store, e.ID, rule, from, now).Where(a => companies.Contains(a.Company)).Select(a => a.Company).Distinct().Count();
                            break;
                        }
                        case "CONTACTPLAN":
                        {
                            var contacts = store.Contacts.Where(c => c.KAM == e.ID && !c.Retired).Select(c => (Guid?)c.ID).ToList();
                            goal = contacts.Count;
                            result = Activities(store, e.ID, rule, from, now).Where(a => contacts.Contains(a.Contact)).Select(a => a.Contact).Distinct().Count();
                            break;
                        }
                        default:
                            continue;
                    }
                    results.Add(new KpiResult
                    {
                        ID = Guid.NewGuid(),
                        Employee = e.ID,
                        KpiRule = rule.Id,
                        Name = rule.Name,
                        Text = rule.Text,
                        Goal = goal,
                        Result = result,
                        Score = Score(result, goal),
                        KpiRuleNavigation = rule
                    });
                }
            }
            return results;
        }

        /// <summary>
        /// The result as a percentage of the goal, at most 100; none without a goal above 0.
        /// </summary>
        internal static decimal? Score(decimal result, decimal? goal)
        {
            return goal > 0 ? Math.Min(100m, Math.Round(result / goal.Value * 100m, 1)) : null;
        }

        private static IQueryable<Activity> Activities(CrmStore store, Guid employee, KpiRule rule, DateTime from, DateTime to)
        {
            return store.Activities.AsNoTracking().Where(a => a.Owner == employee && a.Start >= from && a.Start <= to
                && (rule.ActivityCategory == null || a.Category == rule.ActivityCategory));
        }

        /// <summary>
        /// The ERP invoice lines of the store (e-conomic, Uniconta and Business Central mirrors) summed by company,
        /// product, year and month. A company is the CRM company whose FinanceKey is the invoice's debtor number
        /// (Uniconta: whose debtor has the invoice's account), else the debtor's name.
        /// </summary>
        internal static List<viewSalesInvoiceLinesPivot> InvoiceLinesPivot(CrmStore store)
        {
            var companies = store.Companies.AsNoTracking().Where(c => c.FinanceKey != null).Select(c => new { c.ID, c.Name, c.FinanceKey }).ToList()
                .GroupBy(c => c.FinanceKey).ToDictionary(g => g.Key, g => g.First());
            var names = store.Companies.AsNoTracking().Select(c => new { c.ID, c.Name }).ToDictionary(c => c.ID, c => c.Name);
            var debtors = store.UconDebtors.AsNoTracking().Where(d => d.Account != null).Select(d => new { d.Account, d.Company }).ToList()
                .GroupBy(d => d.Account).ToDictionary(g => g.Key, g => g.First().Company);

            var lines = new List<(Guid Company, string Name, DateTime? Date, string Currency, string Number, string Product, decimal? Quantity, decimal? Amount)>();
            var econ = store.EconInvoices.AsNoTracking().ToDictionary(i => i.Number);
            foreach (EconInvoiceLine line in store.EconInvoiceLines.AsNoTracking())
            {
                if (econ.TryGetValue(line.InvoiceNumber, out EconInvoice invoice))
                {
                    var company = invoice.DebtorNumber != null ? companies.GetValueOrDefault(invoice.DebtorNumber) : null;
                    lines.Add((company?.ID ?? Guid.Empty, company?.Name ?? invoice.DebtorName, invoice.InvoiceDate, invoice.Currency, line.ProductNumber, line.Product ?? line.Description, line.Quantity, line.TotalNetAmount));
                }
            }
            var bc = store.BCInvoices.AsNoTracking().ToDictionary(i => i.Number);
            foreach (BCInvoiceLine line in store.BCInvoiceLines.AsNoTracking())
            {
                if (line.InvoiceNumber != null && bc.TryGetValue(line.InvoiceNumber, out BCInvoice invoice))
                {
                    var company = invoice.DebtorNumber != null ? companies.GetValueOrDefault(invoice.DebtorNumber) : null;
                    lines.Add((company?.ID ?? Guid.Empty, company?.Name ?? invoice.DebtorName, invoice.InvoiceDate, invoice.Currency, line.ProductNumber, line.Product ?? line.Description, line.Quantity, line.TotalNetAmount));
                }
            }
            var ucon = store.UconInvoices.AsNoTracking().ToDictionary(i => i.InvoiceNumber);
            foreach (UconInvoiceLine line in store.UconInvoiceLines.AsNoTracking())
            {
                if (ucon.TryGetValue(line.InvoiceNumber, out UconInvoice invoice))
                {
                    Guid company = invoice.Account != null ? debtors.GetValueOrDefault(invoice.Account) : Guid.Empty;
                    lines.Add((company, names.GetValueOrDefault(company) ?? invoice.DeliveryName ?? invoice.Account, line.Date ?? invoice.Date, line.CurrencyCode ?? invoice.Currency, line.Item, line.Text ?? line.Item, line.Qty, line.Amount));
                }
            }

            return lines.Where(l => l.Date != null)
                .GroupBy(l => (l.Company, l.Name, l.Date.Value.Year, l.Date.Value.Month, l.Currency, l.Number, l.Product))
                .OrderBy(g => g.Key.Name).ThenBy(g => g.Key.Year).ThenBy(g => g.Key.Month).ThenBy(g => g.Key.Number)
                .Select(g => new viewSalesInvoiceLinesPivot
                {
                    CompanyId = g.Key.Company,
                    CompanyName = g.Key.Name,
                    InvoiceYear = g.Key.Year,
                    InvoiceMonth = g.Key.Month,
                    Currency = g.Key.Currency,
                    ProductNumber = g.Key.Number,
                    Product = g.Key.Product,
                    Quantity = g.Sum(l => l.Quantity ?? 0),
                    NetAmount = g.Sum(l => l.Amount ?? 0)
                }).ToList();
        }
    }
}
