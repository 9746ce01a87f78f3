// Stand-in for the CRM server's OData sets: which rows each set and bound function holds for the extra
// parameters the client adds (Query.AddParams), computed from the store.
using System.Globalization;
using System.Linq.Expressions;
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    /// <summary>
    /// The extra parameters of one OData request, by name in any case, and the caller.
    /// </summary>
    internal class ODataParams
    {
        private readonly Dictionary<string, string> values;
        private readonly ClaimsPrincipal user;

        public ODataParams(CrmStore store, Dictionary<string, string> values, ClaimsPrincipal user)
        {
            Store = store;
            this.values = values;
            this.user = user;
        }

        public CrmStore Store { get; }

        /// <summary>
        /// The caller's employee id.
        /// </summary>
        public Guid? Me => Store.FindEmployee(user.Identity?.Name)?.ID;

        public string Text(string name) => values.TryGetValue(name, out string value) && value.Length > 0 ? value : null;

        public Guid? Id(string name) => Guid.TryParse(Text(name)?.Trim('{', '}'), out Guid id) ? id : null;

        public bool? Flag(string name) => bool.TryParse(Text(name), out bool flag) ? flag : null;

        public int? Number(string name) => int.TryParse(Text(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) ? number : null;

        /// <summary>
        /// A day sent as yyyyMMdd, as UTC midnight.
        /// </summary>
        public DateTime? Day(string name) =>
            DateTime.TryParseExact(Text(name), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime day) ? day : null;

        /// <summary>
        /// The ids that carry an InfoTag with this text (any case), e.g. Tagged(text, t => t.Company).
        /// </summary>
        public IQueryable<Guid?> Tagged(string text, Expression<Func<InfoTag, Guid?>> parent)
        {
            string lower = text.ToLowerInvariant();
            return Store.InfoTags.Where(t => t.Text != null && t.Text.ToLower() == lower).Select(parent);
        }
    }

    internal static class ODataSets
    {
        public static void Register()
        {
            ODataEndpoints.Set("odactivities", Activities);
            ODataEndpoints.Set("odactivities", ToDo, "GetToDo");
            ODataEndpoints.Set("odreportactivities", ReportActivities);
            ODataEndpoints.Set("odcalevents", ActivityEndpoints.CalEvents);
            ODataEndpoints.Set("odcampaigns", p => p.Store.Campaigns.AsNoTracking());
            ODataEndpoints.Set("odcampaigntargets", CampaignTargets);
            ODataEndpoints.Set("odcompanies", Companies);
            ODataEndpoints.Set("odreportcompanies", ReportCompanies);
            ODataEndpoints.Set("odcompanynaces", p => ById(p.Store.CompanyNaces.AsNoTracking(), p.Id("CompanyId"), n => n.Company));
            ODataEndpoints.Set("odcontacts", Contacts);
            ODataEndpoints.Set("odcontacts", p => ById(p.Store.Contacts.AsNoTracking(), p.Id("CompanyId"), c => c.EmployingCompany), "GetCompanyContacts");
            ODataEndpoints.Set("odreportcontacts", ReportContacts);
            ODataEndpoints.Set("odcvrfindcompaniesresult", CvrRegister.FindCompanies);
            ODataEndpoints.Set("odcvrgetsegmentresults", CvrRegister.SegmentResults);
            ODataEndpoints.Set("oddiagramcontacts", DiagramContacts);
            ODataEndpoints.Set("odemployees", p => p.Store.Employees.AsNoTracking().Where(e => !e.IsTeam && (p.Flag("notvisible") == true || e.IsVisible)));
            ODataEndpoints.Set("odemployees", p => p.Store.Employees.AsNoTracking().Where(e => e.IsTeam), "getteams");
            ODataEndpoints.Set("odinfopickactivities", p => p.Store.InfoPickActivities.AsNoTracking());
            ODataEndpoints.Set("odinfopickcompanies", p => p.Store.InfoPickCompanies.AsNoTracking());
            ODataEndpoints.Set("odinfopickcontacts", p => p.Store.InfoPickContacts.AsNoTracking());
            ODataEndpoints.Set("odinfopickopportunities", p => p.Store.InfoPickOpportunities.AsNoTracking());
            ODataEndpoints.Set("odinfopickprojects", p => p.Store.InfoPickProjects.AsNoTracking());
            ODataEndpoints.Set("odinfotags", InfoTags);
            ODataEndpoints.Set("odleads", Leads);
            ODataEndpoints.Set("odmergetemplates", MergeTemplates);
            ODataEndpoints.Set("odnacelookups", p => p.Store.NACELookups.AsNoTracking());
            ODataEndpoints.Set("odopportunities", Opportunities);
            ODataEndpoints.Set("odreportopportunities", ReportOpportunities);
            ODataEndpoints.Set("odopportunitylines", p => ById(p.Store.OpportunityLines.AsNoTracking(), p.Id("OpportunityId"), l => l.Opportunity).OrderBy(l => l.Rankorder), "getopportunitylines");
            ODataEndpoints.Set("odpricelists", p => p.Store.Pricelists.AsNoTracking());
            ODataEndpoints.Set("odprices", PricelistPrices, "GetPricelistPrices");
            ODataEndpoints.Set("odproducts", p => p.Store.Products.AsNoTracking());
            ODataEndpoints.Set("odprojects", Projects);
            ODataEndpoints.Set("odreportprojects", ReportProjects);
            ODataEndpoints.Set("odquotes", Quotes);
            ODataEndpoints.Set("odquotelines", p => ById(p.Store.QuoteLines.AsNoTracking(), p.Id("QuoteId"), l => l.Quote).OrderBy(l => l.rankorder), "getquotelines");
            ODataEndpoints.Set("odrelations", p => p.Store.Relations.AsNoTracking());
            ODataEndpoints.Set("odsalesmodelstages", p => p.Store.SalesModelStages.AsNoTracking());
            // ERP mirror tables: the invoices of one debtor/account and the lines of one invoice.
            ODataEndpoints.Set("ODEconInvoice", p => p.Store.EconInvoices.AsNoTracking().Where(i => i.DebtorNumber == p.Text("DebtorNumber")), "GetEconInvoices");
            ODataEndpoints.Set("ODEconInvoiceLine", p => p.Store.EconInvoiceLines.AsNoTracking().Where(l => l.InvoiceNumber == p.Number("InvoiceNumber")), "GetEconInvoiceLines");
            ODataEndpoints.Set("ODBCInvoice", p => p.Store.BCInvoices.AsNoTracking().Where(i => i.DebtorNumber == p.Text("DebtorNumber")), "GetBCInvoices");
            ODataEndpoints.Set("ODBCInvoiceLine", p => p.Store.BCInvoiceLines.AsNoTracking().Where(l => l.InvoiceNumber == p.Text("InvoiceNumber")), "GetBCInvoiceLines");
            ODataEndpoints.Set("ODUconInvoice", p => p.Store.UconInvoices.AsNoTracking().Where(i => i.Account == p.Text("Account")), "GetUconInvoices");
            ODataEndpoints.Set("ODUconInvoiceLine", p => p.Store.UconInvoiceLines.AsNoTracking().Where(l => l.InvoiceNumber == p.Number("InvoiceNumber")), "GetUconInvoiceLines");
        }

        /// <summary>
        /// ActivityBrowse (SearchMine, EmployeeId, ActivityType, SearchInfoText) and ActivitiesFrame (one parent id).
        /// </summary>
        private static IQueryable<Activity> Activities(ODataParams p)
        {
            IQueryable<Activity> rows = p.Store.Activities.AsNoTracking();
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(a => a.Owner == me);
            }
            rows = ById(rows, p.Id("EmployeeId"), a => a.Owner);
            int? type = p.Number("ActivityType");
            if (type > 0)
            {
                rows = rows.Where(a => a.Type == type);
            }
            if (p.Text("SearchInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Activity);
                rows = rows.Where(a => tagged.Contains(a.ID));
            }
            rows = ById(rows, p.Id("CompanyId"), a => a.Company);
            rows = ById(rows, p.Id("ContactId"), a => a.Contact);
            rows = ById(rows, p.Id("ProjectId"), a => a.Project);
            rows = ById(rows, p.Id("OpportunityId"), a => a.Opportunity);
            return ById(rows, p.Id("ActivityId"), a => a.ID);
        }

        /// <summary>
        /// Open activities in a period from today (UTC): 1 today and overdue, 2 today, 3 today and tomorrow,
        /// 4 a week, 5 a month, 6 all future; Mine or SearchMine: the caller's own.
        /// </summary>
        private static IQueryable<Activity> ToDo(ODataParams p)
        {
            IQueryable<Activity> rows = p.Store.Activities.AsNoTracking().Where(a => !a.Completed);
            if (p.Flag("Mine") == true || p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(a => a.Owner == me);
            }
            DateTime today = DateTime.UtcNow.Date;
            string period = p.Text("Period");
            if (period != null && period != "1")
            {
                rows = rows.Where(a => a.Start >= today);
            }
            DateTime? before = period switch
            {
                "1" or "2" => today.AddDays(1),
                "3" => today.AddDays(2),
                "4" => today.AddDays(7),
                "5" => today.AddMonths(1),
                _ => null
            };
            if (before != null)
            {
                rows = rows.Where(a => a.Start < before);
            }
            return rows;
        }

        /// <summary>
        /// ParamKAM (owner), ParamInfoText, ParamStart (ends after), ParamEnd (starts before), ParamCompleted
        /// (true: open ones), ParamType ("1;2;").
        /// </summary>
        private static IQueryable<Activity> ReportActivities(ODataParams p)
        {
            IQueryable<Activity> rows = ById(p.Store.Activities.AsNoTracking(), p.Id("ParamKAM"), a => a.Owner);
            if (p.Text("ParamInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Activity);
                rows = rows.Where(a => tagged.Contains(a.ID));
            }
            if (p.Day("ParamStart") is DateTime start)
            {
                rows = rows.Where(a => a.Finish >= start);
            }
            if (p.Day("ParamEnd") is DateTime end)
            {
                DateTime before = end.AddDays(1);
                rows = rows.Where(a => a.Start < before);
            }
            if (p.Flag("ParamCompleted") is bool open)
            {
                rows = rows.Where(a => a.Completed != open);
            }
            if (p.Text("ParamType") is string types)
            {
                var list = types.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(t => int.TryParse(t, out int n) ? n : -1).ToList();
                rows = rows.Where(a => list.Contains(a.Type));
            }
            return rows;
        }

        /// <summary>
        /// CampaignView and MyCalls (CampaignId, SearchClosed, SearchMine: action owner), CampaignsFrame (CompanyId or ContactId).
        /// </summary>
        private static IQueryable<CampaignTarget> CampaignTargets(ODataParams p)
        {
            IQueryable<CampaignTarget> rows = p.Store.CampaignTargets.AsNoTracking();
            if (p.Id("CampaignId") is Guid campaign)
            {
                rows = rows.Where(t => t.Campaign == campaign);
            }
            if (p.Flag("SearchClosed") is bool closed)
            {
                rows = rows.Where(t => t.Closed == closed);
            }
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(t => t.ActionOwner == me);
            }
            rows = ById(rows, p.Id("CompanyId"), t => t.Company);
            return ById(rows, p.Id("ContactId"), t => t.Contact);
        }

        /// <summary>
        /// CompanyBrowse and CampaignAddCompanies: SearchText, SearchInfoText, SearchRelation, SearchMine (KAM),
        /// SearchTradeCode (NACE code), SearchAdProtect.
        /// </summary>
        private static IQueryable<Company> Companies(ODataParams p)
        {
            IQueryable<Company> rows = p.Store.Companies.AsNoTracking();
            if (p.Text("SearchText") is string text)
            {
                rows = rows.Where(Contains<Company>(text, "Name", "Department", "Street", "Zip", "City", "Phone", "Mail", "VAT", "Web"));
            }
            if (p.Text("SearchInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Company);
                rows = rows.Where(c => tagged.Contains(c.ID));
            }
            if (p.Id("SearchRelation") is Guid relation)
            {
                rows = rows.Where(c => c.RelationPrim == relation || c.RelationSec == relation);
            }
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(c => c.KAM == me);
            }
            if (p.Text("SearchTradeCode") is string code)
            {
                var traded = p.Store.CompanyNaces.Where(n => n.Code == code).Select(n => n.Company);
                rows = rows.Where(c => traded.Contains(c.ID));
            }
            if (p.Flag("SearchAdProtect") is bool protect)
            {
                rows = rows.Where(c => c.AdProtection == protect);
            }
            return rows;
        }

        /// <summary>
        /// ParamRelation, ParamInfoText, ParamKAM, ParamCountry, ParamStart (created on or after).
        /// </summary>
        private static IQueryable<Company> ReportCompanies(ODataParams p)
        {
            IQueryable<Company> rows = ById(p.Store.Companies.AsNoTracking(), p.Id("ParamKAM"), c => c.KAM);
            if (p.Id("ParamRelation") is Guid relation)
            {
                rows = rows.Where(c => c.RelationPrim == relation || c.RelationSec == relation);
            }
            if (p.Text("ParamInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Company);
                rows = rows.Where(c => tagged.Contains(c.ID));
            }
            if (p.Text("ParamCountry") is string country)
            {
                rows = rows.Where(c => c.Country == country);
            }
            if (p.Day("ParamStart") is DateTime start)
            {
                rows = rows.Where(c => c.CreatedOn >= start);
            }
            return rows;
        }

        /// <summary>
        /// ContactBrowse, FindGDPRperson and CampaignAddContacts: SearchText, SearchInfoText, SearchMine (KAM),
        /// ShowRetired, SearchCompanyInfoText, SearchTitleText, and SearchRelation/SearchTradeCode/SearchAdProtect
        /// of the employing company.
        /// </summary>
        private static IQueryable<Contact> Contacts(ODataParams p)
        {
            IQueryable<Contact> rows = p.Store.Contacts.AsNoTracking();
            if (p.Flag("ShowRetired") != true)
            {
                rows = rows.Where(c => !c.Retired);
            }
            if (p.Text("SearchText") is string text)
            {
                rows = rows.Where(Contains<Contact>(text, "FullName", "FirstNames", "LastNames", "Title", "Email1", "PhoneDirect", "PhoneMobile"));
            }
            if (p.Text("SearchInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Contact);
                rows = rows.Where(c => tagged.Contains(c.ID));
            }
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(c => c.KAM == me);
            }
            if (p.Text("SearchCompanyInfoText") is string companyTag)
            {
                var tagged = p.Tagged(companyTag, t => t.Company);
                rows = rows.Where(c => tagged.Contains(c.EmployingCompany));
            }
            if (p.Text("SearchTitleText") is string title)
            {
                rows = rows.Where(Contains<Contact>(title, "Title"));
            }
            IQueryable<Company> companies = p.Store.Companies;
            if (p.Id("SearchRelation") is Guid relation)
            {
                var related = companies.Where(c => c.RelationPrim == relation || c.RelationSec == relation).Select(c => (Guid?)c.ID);
                rows = rows.Where(c => related.Contains(c.EmployingCompany));
            }
            if (p.Text("SearchTradeCode") is string code)
            {
                var traded = p.Store.CompanyNaces.Where(n => n.Code == code).Select(n => (Guid?)n.Company);
                rows = rows.Where(c => traded.Contains(c.EmployingCompany));
            }
            if (p.Flag("SearchAdProtect") is bool protect)
            {
                var matching = companies.Where(c => c.AdProtection == protect).Select(c => (Guid?)c.ID);
                rows = rows.Where(c => matching.Contains(c.EmployingCompany));
            }
            return rows;
        }

        /// <summary>
        /// ParamRelation (of the employing company), ParamInfoText, ParamKAM, ParamStart (created on or after).
        /// </summary>
        private static IQueryable<Contact> ReportContacts(ODataParams p)
        {
            IQueryable<Contact> rows = ById(p.Store.Contacts.AsNoTracking(), p.Id("ParamKAM"), c => c.KAM);
            if (p.Id("ParamRelation") is Guid relation)
            {
                var related = p.Store.Companies.Where(c => c.RelationPrim == relation || c.RelationSec == relation).Select(c => (Guid?)c.ID);
                rows = rows.Where(c => related.Contains(c.EmployingCompany));
            }
            if (p.Text("ParamInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Contact);
                rows = rows.Where(c => tagged.Contains(c.ID));
            }
            if (p.Day("ParamStart") is DateTime start)
            {
                rows = rows.Where(c => c.CreatedOn >= start);
            }
            return rows;
        }

        /// <summary>
        /// The org chart of a company: its contacts as nodes, each pointing at its manager's id.
        /// </summary>
        private static IQueryable<DiagramContact> DiagramContacts(ODataParams p)
        {
            Guid? company = p.Id("CompanyId");
            return p.Store.Contacts.AsNoTracking()
                .Where(c => c.EmployingCompany == company && !c.Retired)
                .AsEnumerable()
                .Select(c => new DiagramContact { ID = c.ID.ToString(), FullName = c.FullName, Title = c.Title, Manager = c.Manager == null ? null : c.Manager.ToString() })
                .AsQueryable();
        }

        /// <summary>
        /// The tags of one parent: CompanyId, ContactId, ProjectId, OpportunityId or ActivityId.
        /// </summary>
        private static IQueryable<InfoTag> InfoTags(ODataParams p)
        {
            IQueryable<InfoTag> rows = ById(p.Store.InfoTags.AsNoTracking(), p.Id("CompanyId"), t => t.Company);
            rows = ById(rows, p.Id("ContactId"), t => t.Contact);
            rows = ById(rows, p.Id("ProjectId"), t => t.Project);
            rows = ById(rows, p.Id("OpportunityId"), t => t.Opportunity);
            return ById(rows, p.Id("ActivityId"), t => t.Activity);
        }

        /// <summary>
        /// SearchText, SearchInfoText (the lead's own tag text), SearchMine (owner), LeadStatus (false: open
        /// leads only), LeadSources (a source id).
        /// </summary>
        private static IQueryable<Lead> Leads(ODataParams p)
        {
            IQueryable<Lead> rows = p.Store.Leads.AsNoTracking();
            if (p.Text("SearchText") is string text)
            {
                rows = rows.Where(Contains<Lead>(text, "contactname", "contactmail", "contactphone", "companyname", "companycity", "notes"));
            }
            if (p.Text("SearchInfoText") is string tag)
            {
                rows = rows.Where(Contains<Lead>(tag, "infotags"));
            }
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(l => l.owner == me);
            }
            if (p.Flag("LeadStatus") == false)
            {
                rows = rows.Where(l => l.closed != true);
            }
            return ById(rows, p.Id("LeadSources"), l => l.leadsource);
        }

        /// <summary>
        /// DocType (omail/word/excel) and TemplateCategory.
        /// </summary>
        private static IQueryable<MergeTemplate> MergeTemplates(ODataParams p)
        {
            IQueryable<MergeTemplate> rows = ById(p.Store.MergeTemplates.AsNoTracking(), p.Id("TemplateCategory"), t => t.Category);
            if (p.Text("DocType") is string type)
            {
                string lower = type.ToLowerInvariant();
                rows = rows.Where(t => t.DocumentType != null && t.DocumentType.ToLower() == lower);
            }
            return rows;
        }

        /// <summary>
        /// OpportunityBrowse: SalesPhase (0 all, 1 won, 2 in pipeline, 3 lost: by the sales stage), SearchText,
        /// SearchInfoText, SearchMine (KAM), SearchClosed; OpportunitiesFrame: one of CompanyId, ContactId,
        /// ProjectId, SupplierId.
        /// </summary>
        private static IQueryable<Opportunity> Opportunities(ODataParams p)
        {
            IQueryable<Opportunity> rows = p.Store.Opportunities.AsNoTracking();
            IQueryable<SalesModelStage> stages = p.Store.SalesModelStages;
            switch (p.Number("SalesPhase"))
            {
                case 1:
                    var won = stages.Where(s => s.EqualsWon).Select(s => (Guid?)s.ID);
                    rows = rows.Where(o => won.Contains(o.SalesStage));
                    break;
                case 2:
                    var ended = stages.Where(s => s.EqualsWon || s.EqualsLost).Select(s => (Guid?)s.ID);
                    rows = rows.Where(o => !ended.Contains(o.SalesStage));
                    break;
                case 3:
                    var lost = stages.Where(s => s.EqualsLost).Select(s => (Guid?)s.ID);
                    rows = rows.Where(o => lost.Contains(o.SalesStage));
                    break;
            }
            if (p.Text("SearchText") is string text)
            {
                rows = rows.Where(Contains<Opportunity>(text, "Name", "OpportunityNumber", "CompanyNavigation.Name"));
            }
            if (p.Text("SearchInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Opportunity);
                rows = rows.Where(o => tagged.Contains(o.ID));
            }
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(o => o.KAM == me);
            }
            if (p.Flag("SearchClosed") is bool closed)
            {
                rows = rows.Where(o => o.Closed == closed);
            }
            rows = ById(rows, p.Id("CompanyId"), o => o.Company);
            rows = ById(rows, p.Id("ContactId"), o => o.Contact);
            rows = ById(rows, p.Id("ProjectId"), o => o.Project);
            return ById(rows, p.Id("SupplierId"), o => o.Supplier);
        }

        /// <summary>
        /// ParamInfoText, ParamKAM, ParamOpen (true: not closed), ParamWon (true: closed and not lost; false:
        /// lost), ParamStart/ParamEnd (close date from/to).
        /// </summary>
        private static IQueryable<Opportunity> ReportOpportunities(ODataParams p)
        {
            IQueryable<Opportunity> rows = ById(p.Store.Opportunities.AsNoTracking(), p.Id("ParamKAM"), o => o.KAM);
            if (p.Text("ParamInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Opportunity);
                rows = rows.Where(o => tagged.Contains(o.ID));
            }
            if (p.Flag("ParamOpen") is bool open)
            {
                rows = rows.Where(o => o.Closed != open);
            }
            if (p.Flag("ParamWon") is bool won)
            {
                rows = won ? rows.Where(o => o.Closed && !o.Lost) : rows.Where(o => o.Lost);
            }
            if (p.Day("ParamStart") is DateTime start)
            {
                rows = rows.Where(o => o.CloseDate >= start);
            }
            if (p.Day("ParamEnd") is DateTime end)
            {
                DateTime before = end.AddDays(1);
                rows = rows.Where(o => o.CloseDate < before);
            }
            return rows;
        }

        /// <summary>
        /// The prices of one price list (PricelistId); SearchText looks in the product's number and text.
        /// </summary>
        private static IQueryable<Price> PricelistPrices(ODataParams p)
        {
            IQueryable<Price> rows = ById(p.Store.Prices.AsNoTracking(), p.Id("PricelistId"), r => r.Pricelist);
            if (p.Text("SearchText") is string text)
            {
                rows = rows.Where(Contains<Price>(text, "ProductNavigation.Identifier", "ProductNavigation.Description"));
            }
            return rows;
        }

        /// <summary>
        /// ProjectBrowse (SearchText, SearchInfoText, SearchMine: KAM) and ProjectsFrame (CompanyId or ContactId).
        /// </summary>
        private static IQueryable<Project> Projects(ODataParams p)
        {
            IQueryable<Project> rows = p.Store.Projects.AsNoTracking();
            if (p.Text("SearchText") is string text)
            {
                rows = rows.Where(Contains<Project>(text, "Name", "ProjectNumber", "City", "CompanyNavigation.Name"));
            }
            if (p.Text("SearchInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Project);
                rows = rows.Where(r => tagged.Contains(r.ID));
            }
            if (p.Flag("SearchMine") == true)
            {
                Guid? me = p.Me;
                rows = rows.Where(r => r.KAM == me);
            }
            rows = ById(rows, p.Id("CompanyId"), r => r.Company);
            return ById(rows, p.Id("ContactId"), r => r.Contact);
        }

        /// <summary>
        /// ParamInfoText, ParamKAM, ParamOpen (true: not closed), ParamStart (starts on or after).
        /// </summary>
        private static IQueryable<Project> ReportProjects(ODataParams p)
        {
            IQueryable<Project> rows = ById(p.Store.Projects.AsNoTracking(), p.Id("ParamKAM"), r => r.KAM);
            if (p.Text("ParamInfoText") is string tag)
            {
                var tagged = p.Tagged(tag, t => t.Project);
                rows = rows.Where(r => tagged.Contains(r.ID));
            }
            if (p.Flag("ParamOpen") is bool open)
            {
                rows = rows.Where(r => r.Closed != open);
            }
            if (p.Day("ParamStart") is DateTime start)
            {
                rows = rows.Where(r => r.StartDate >= start);
            }
            return rows;
        }

        /// <summary>
        /// The quotes of an opportunity (OpportunityId), or of the opportunities of a company, contact or
        /// project, or of an activity's opportunity.
        /// </summary>
        private static IQueryable<Quote> Quotes(ODataParams p)
        {
            IQueryable<Quote> rows = ById(p.Store.Quotes.AsNoTracking(), p.Id("OpportunityId"), q => q.Opportunity);
            IQueryable<Opportunity> opportunities = p.Store.Opportunities;
            if (p.Id("CompanyId") is Guid company)
            {
                var ids = opportunities.Where(o => o.Company == company).Select(o => (Guid?)o.ID);
                rows = rows.Where(q => ids.Contains(q.Opportunity));
            }
            if (p.Id("ContactId") is Guid contact)
            {
                var ids = opportunities.Where(o => o.Contact == contact).Select(o => (Guid?)o.ID);
                rows = rows.Where(q => ids.Contains(q.Opportunity));
            }
            if (p.Id("ProjectId") is Guid project)
            {
                var ids = opportunities.Where(o => o.Project == project).Select(o => (Guid?)o.ID);
                rows = rows.Where(q => ids.Contains(q.Opportunity));
            }
            if (p.Id("ActivityId") is Guid activity)
            {
                var ids = p.Store.Activities.Where(a => a.ID == activity).Select(a => a.Opportunity);
                rows = rows.Where(q => ids.Contains(q.Opportunity));
            }
            return rows;
        }

        /// <summary>
        /// Rows whose key or foreign key equals id; all rows when id is null.
        /// </summary>
        private static IQueryable<T> ById<T, TKey>(IQueryable<T> rows, Guid? id, Expression<Func<T, TKey>> key)
        {
            if (id == null)
            {
                return rows;
            }
            Expression value = Expression.Convert(Expression.Constant(id.Value), typeof(TKey));
            return rows.Where(Expression.Lambda<Func<T, bool>>(Expression.Equal(key.Body, value), key.Parameters));
        }

        /// <summary>
        /// Rows where any of the fields (a property or navigation.property) contains text, in any case.
        /// </summary>
        private static Expression<Func<T, bool>> Contains<T>(string text, params string[] fields)
        {
            ParameterExpression row = Expression.Parameter(typeof(T), "row");
            Expression lower = Expression.Constant(text.ToLowerInvariant());
            Expression any = Expression.Constant(false);
            foreach (string field in fields)
            {
                Expression test = null;
                Expression member = row;
                foreach (string name in field.Split('.'))
                {
                    member = Expression.Property(member, name);
                    Expression notNull = Expression.NotEqual(member, Expression.Constant(null, member.Type));
                    test = test == null ? notNull : Expression.AndAlso(test, notNull);
                }
                Expression found = Expression.Call(Expression.Call(member, nameof(string.ToLower), Type.EmptyTypes), nameof(string.Contains), Type.EmptyTypes, lower);
                any = Expression.OrElse(any, Expression.AndAlso(test, found));
            }
            return Expression.Lambda<Func<T, bool>>(any, row);
        }
    }
}
