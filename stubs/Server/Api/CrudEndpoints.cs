// Stand-in for the CRM server's REST CRUD routes (api/<name>[/<key>]): one generic piece over the store's sets,
// with a table of the route names the client writes.
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Options;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class CrudEndpoints
    {
        /// <summary>
        /// What a POST answers: the stored row, its new id as a JSON string, or (campaign targets) the id,
        /// Guid.Empty when the row would repeat another.
        /// </summary>
        private enum Answer
        {
            Row,
            Id,
            Target
        }

        private class Route
        {
            public Type Type;
            public Answer Post;
            // Navigations the GETs include (Include paths).
            public string[] Includes = Array.Empty<string>();
            // Other properties the route key may name (comma-separated, one list per form), tried before the primary key.
            public string[] Keys = Array.Empty<string>();
            // One row: GET answers it (a new one while none is stored), PUT stores the body as it.
            public bool Single;
            // PUT of an array replaces all rows.
            public bool Whole;
            // DELETE without key removes all rows.
            public bool DeleteAll;
        }

        private static Route R<T>(Answer post = Answer.Row, string include = null, string keys = null) => new Route
        {
            Type = typeof(T),
            Post = post,
            Includes = include?.Split(' ') ?? Array.Empty<string>(),
            Keys = keys?.Split(' ') ?? Array.Empty<string>()
        };

        /// <summary>
        /// The route names the client writes (any case) and the set each serves.
        /// </summary>
        private static readonly Dictionary<string, Route> Routes = new Dictionary<string, Route>(StringComparer.OrdinalIgnoreCase)
        {
            ["activities"] = R<Activity>(include: "CompanyNavigation ContactNavigation OwnerNavigation ProjectNavigation OpportunityNavigation Documents"),
            ["activitycategories"] = R<ActivityCategory>(),
            ["activityparties"] = R<ActivityParty>(),
            ["acttaskcategories"] = R<ActTaskCategory>(),
            ["aspnetroles"] = R<AspNetRole>(),
            ["aspnetusers"] = R<AspNetUser>(include: "AspNetUserRoles.Role"),
            ["businessunits"] = R<BusinessUnit>(include: "CountryNavigation"),
            ["campaignacceptreasons"] = R<CampaignAcceptReason>(),
            ["campaignrejectreasons"] = R<CampaignRejectReason>(),
            ["campaigns"] = R<Campaign>(Answer.Id, "OwnerNavigation"),
            ["campaigntargets"] = R<CampaignTarget>(Answer.Target, "CompanyNavigation.ParentCompanyNavigation CompanyNavigation.CountryNavigation ContactNavigation ActionOwnerNavigation CampaignNavigation"),
            ["campaigntargetstatuses"] = R<CampaignTargetStatus>(),
            ["companies"] = R<Company>(Answer.Id, "KAMNavigation ParentCompanyNavigation CountryNavigation FinanceCountryNavigation RelationPrimNavigation RelationSecNavigation"),
            ["companynaces"] = R<CompanyNace>(),
            ["companyudef"] = R<CompanyUdef>(),
            ["contacts"] = R<Contact>(Answer.Id, "EmployingCompanyNavigation KAMNavigation ManagerNavigation"),
            ["contactudef"] = R<ContactUdef>(),
            ["contracts"] = R<Contract>(),
            ["contractudef"] = R<ContractUdef>(),
            ["countries"] = R<Country>(),
            ["currencies"] = R<Currency>(),
            ["customfields"] = R<CustomFields>(),
            ["customlabels"] = R<CustomLabels>(),
            ["customlists"] = R<CustomLists>(),
            ["customtabs"] = R<CustomTabs>(),
            ["cvrsegments"] = R<CVRSegment>(Answer.Id),
            ["documents"] = R<Document>(),
            ["documentstores"] = R<DocumentStore>(),
            ["econdebtorgroups"] = R<EconDebtorGroup>(),
            ["econemployees"] = R<EconEmployee>(),
            ["econproductgroups"] = R<EconProductGroup>(),
            ["econsettings"] = new Route { Type = typeof(EconSetting), Single = true },
            ["employees"] = R<Employee>(),
            ["employeesroles"] = R<EmployeeRole>(),
            ["employeeteams"] = R<EmployeeTeam>(include: "EmployeeNavigation TeamNavigation"),
            ["exchangeexclude"] = R<SyncKillList>(),
            ["exchangeglobalsettings"] = new Route { Type = typeof(ExchangeGlobalSetting), Single = true },
            ["fileimports"] = R<FileImport>(),
            ["gdpr"] = new Route { Type = typeof(SettingsAdProtect), DeleteAll = true },
            ["infopickactivities"] = R<InfoPickActivity>(keys: "Text"),
            ["infopickcompanies"] = R<InfoPickCompany>(keys: "Text"),
            ["infopickcontacts"] = R<InfoPickContact>(keys: "Text"),
            ["infopickopportunities"] = R<InfoPickOpportunity>(keys: "Text"),
            ["infopickprojects"] = R<InfoPickProject>(keys: "Text"),
            ["infotags"] = R<InfoTag>(),
            ["kpirules"] = R<KpiRule>(include: "TemplateNavigation ProfileNavigation CompanyRelationNavigation ActivityCategoryNavigation"),
            ["leadincoming"] = R<LeadIncomingMail>(),
            ["leads"] = R<Lead>(Answer.Id, "ownerNavigation"),
            ["leadsource"] = R<LeadSource>(),
            ["mergetemplatecategories"] = R<MergeTemplateCategory>(),
            ["mergetemplates"] = R<MergeTemplate>(),
            ["modules"] = new Route { Type = typeof(CrmModule), Whole = true },
            ["opportunities"] = R<Opportunity>(Answer.Id, "CompanyNavigation ContactNavigation SupplierNavigation ProjectNavigation KAMNavigation SalesStageNavigation PricelistNavigation CurrencyNavigation"),
            ["opportunityacceptreasons"] = R<OpportunityAcceptReason>(),
            ["opportunitylines"] = R<OpportunityLine>(include: "ProductNavigation UnitNavigation ProductGroupNavigation PricelistNavigation"),
            ["opportunityqqs"] = R<OpportunityQQ>(),
            ["opportunityrejectreasons"] = R<OpportunityRejectReason>(),
            ["opportunityudef"] = R<OpportunityUdef>(),
            ["pricelists"] = R<Pricelist>(include: "CompanyNavigation CurrencyNavigation"),
            ["prices"] = R<Price>(include: "ProductNavigation", keys: "Pricelist,ID"),
            ["productgroups"] = R<ProductGroup>(),
            ["products"] = R<Product>(),
            ["productudef"] = R<ProductUdef>(),
            ["projectpart"] = R<ProjectPart>(include: "CompanyNavigation ContactNavigation OwnerNavigation ProjectNavigation"),
            ["projectpartphase"] = R<ProjectPartPhase>(),
            ["projectpartrole"] = R<ProjectPartRole>(),
            ["projectpartudef"] = R<ProjectPartUdef>(),
            ["projects"] = R<Project>(Answer.Id, "CompanyNavigation ContactNavigation KAMNavigation TypeNavigation CountryNavigation"),
            ["projecttypes"] = R<ProjectType>(),
            ["projectudef"] = R<ProjectUdef>(),
            ["quotes"] = R<Quote>(Answer.Id, "OpportunityNavigation"),
            ["relations"] = R<Relation>(),
            ["reports"] = R<Report>(),
            ["salesbudgets"] = R<SalesBudget>(),
            ["salesmodelqqs"] = R<SalesModelQQ>(),
            ["salesmodelstages"] = R<SalesModelStage>(),
            ["sequenceformatting/putsequenceformat"] = R<SequenceFormat>(),
            ["sequencenumbers"] = new Route { Type = typeof(SequenceNumbers), Whole = true },
            ["settingsemployee"] = R<SettingsEmployee>(include: "EmployeeNavigation"),
            ["settingsglobal"] = new Route { Type = typeof(SettingsGlobal), Single = true },
            ["syncstates"] = R<SyncState>(),
            ["ucondebtor"] = R<UconDebtor>(),
            ["uconsettings"] = new Route { Type = typeof(UconSettings), Single = true },
            ["ucontemplatedebtors"] = new Route { Type = typeof(UconTemplateDebtor), Whole = true },
            ["units"] = R<Unit>()
        };

        private static readonly MethodInfo HandleMethod = typeof(CrudEndpoints).GetMethod(nameof(Handle), BindingFlags.NonPublic | BindingFlags.Static);

        public static void MapCrud(this IEndpointRouteBuilder app)
        {
            // Routes with literal segments (start-up, queries, computations) win over these.
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();
            api.MapMethods("/{name}/{**key}", new[] { "GET", "POST", "PUT", "DELETE" }, async (string name, string key, HttpContext context, CrmStore store, IOptions<JsonOptions> json) =>
            {
                List<string> segments = (key ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
                if (segments.Count > 0 && Routes.TryGetValue(name + "/" + segments[0], out Route route))
                {
                    segments.RemoveAt(0);
                }
                else if (!Routes.TryGetValue(name, out route))
                {
                    return Results.NotFound();
                }
                var keyValues = segments.Select(s => Unbrace(s.Replace("%2F", "/", StringComparison.OrdinalIgnoreCase))).ToArray();
                try
                {
                    return await (Task<IResult>)HandleMethod.MakeGenericMethod(route.Type).Invoke(null, new object[] { route, keyValues, context, store, json.Value.SerializerOptions });
                }
                catch (DbUpdateException e)
                {
                    // A row the store refuses, e.g. with a required value missing.
                    return Results.BadRequest(e.Message);
                }
            });
        }

        private static async Task<IResult> Handle<T>(Route route, string[] key, HttpContext context, CrmStore store, JsonSerializerOptions json) where T : class
        {
            DbSet<T> set = store.Set<T>();
            IEntityType entityType = store.Model.FindEntityType(typeof(T));
            switch (context.Request.Method)
            {
                case "GET":
                {
                    IQueryable<T> rows = route.Includes.Aggregate(set.AsNoTracking(), (q, path) => q.Include(path));
                    if (route.Single)
                    {
                        return Results.Json(rows.FirstOrDefault() ?? Activator.CreateInstance<T>(), json);
                    }
                    if (key.Length == 0)
                    {
                        return Results.Json(rows.ToList(), json);
                    }
                    var match = Match<T>(route, entityType, key);
                    T found = match == null ? null : rows.FirstOrDefault(match);
                    return found == null ? Results.NotFound() : Results.Json(found, json);
                }
                case "POST":
                {
                    if (key.Length > 0)
                    {
                        return Results.NotFound();
                    }
                    T row = await context.Request.ReadFromJsonAsync<T>(json);
                    ClearNavigations(entityType, row);
                    NewKey(set, entityType, row);
                    if (route.Post == Answer.Target && Repeats(store, row as CampaignTarget))
                    {
                        return Results.Json(Guid.Empty.ToString(), json);
                    }
                    if (KeyOf(entityType, row).Contains(null))
                    {
                        // A key the client left empty and the store cannot make (e.g. a currency code).
                        return Results.BadRequest("The key is missing.");
                    }
                    if (set.Find(KeyOf(entityType, row)) != null)
                    {
                        return Results.Conflict();
                    }
                    set.Add(row);
                    await store.SaveChangesAsync();
                    return route.Post == Answer.Row ? Results.Json(row, json) : Results.Json(KeyOf(entityType, row)[0].ToString(), json);
                }
                case "PUT":
                {
                    if (route.Whole)
                    {
                        List<T> all = await context.Request.ReadFromJsonAsync<List<T>>(json);
                        var stored = set.ToList();
                        foreach (T row in all)
                        {
                            T existing = set.Find(KeyOf(entityType, row));
                            stored.Remove(existing);
                            Store(set, entityType, existing, row);
                        }
                        set.RemoveRange(stored);
                        await store.SaveChangesAsync();
                        return Results.NoContent();
                    }
                    T body = await context.Request.ReadFromJsonAsync<T>(json);
                    T target;
                    if (route.Single)
                    {
                        target = set.FirstOrDefault();
                    }
                    else if (key.Length == 0)
                    {
                        target = set.Find(KeyOf(entityType, body));
                    }
                    else
                    {
                        var match = Match<T>(route, entityType, key);
                        target = match == null ? null : set.FirstOrDefault(match);
                    }
                    if (target == null && !route.Single)
                    {
                        return Results.NotFound();
                    }
                    if (route.Post == Answer.Target)
                    {
                        foreach (IProperty property in entityType.FindPrimaryKey().Properties)
                        {
                            property.PropertyInfo.SetValue(body, property.PropertyInfo.GetValue(target));
                        }
                        if (Repeats(store, body as CampaignTarget))
                        {
                            return Results.Json(Guid.Empty.ToString(), json);
                        }
                    }
                    Store(set, entityType, target, body);
                    await store.SaveChangesAsync();
                    return route.Post == Answer.Target ? Results.Json(KeyOf(entityType, target)[0].ToString(), json) : Results.NoContent();
                }
                case "DELETE":
                {
                    if (key.Length == 0 && route.DeleteAll)
                    {
                        set.RemoveRange(set.ToList());
                    }
                    else
                    {
                        var match = key.Length == 0 ? null : Match<T>(route, entityType, key);
                        T found = match == null ? null : set.FirstOrDefault(match);
                        if (found == null)
                        {
                            return Results.NotFound();
                        }
                        set.Remove(found);
                    }
                    await store.SaveChangesAsync();
                    return Results.NoContent();
                }
            }
            return Results.NotFound();
        }

        /// <summary>
        /// Writes body over the stored row (only its scalar values; the stored key stays), or adds it
        /// when there is none.
        /// </summary>
        private static void Store<T>(DbSet<T> set, IEntityType entityType, T existing, T body) where T : class
        {
            if (existing == null)
            {
                ClearNavigations(entityType, body);
                NewKey(set, entityType, body);
                set.Add(body);
                return;
            }
            foreach (IProperty property in entityType.FindPrimaryKey().Properties)
            {
                property.PropertyInfo.SetValue(body, property.PropertyInfo.GetValue(existing));
            }
            set.Entry(existing).CurrentValues.SetValues(body);
        }

        /// <summary>
        /// A campaign target whose campaign, company and contact another target already has.
        /// </summary>
        private static bool Repeats(CrmStore store, CampaignTarget target)
        {
            return store.CampaignTargets.Any(t => t.ID != target.ID && t.Campaign == target.Campaign && t.Company == target.Company && t.Contact == target.Contact);
        }

        /// <summary>
        /// Navigations in a body are ignored: only the scalar foreign keys are stored.
        /// </summary>
        private static void ClearNavigations(IEntityType entityType, object row)
        {
            foreach (INavigationBase navigation in entityType.GetNavigations().Cast<INavigationBase>().Concat(entityType.GetSkipNavigations()))
            {
                navigation.PropertyInfo?.SetValue(row, null);
            }
        }

        /// <summary>
        /// A single Guid key left empty gets a new Guid, a single whole-number key left 0 the next number;
        /// a key the client sent is kept.
        /// </summary>
        private static void NewKey<T>(DbSet<T> set, IEntityType entityType, T row) where T : class
        {
            var keys = entityType.FindPrimaryKey().Properties;
            if (keys.Count != 1)
            {
                return;
            }
            PropertyInfo key = keys[0].PropertyInfo;
            if (key.PropertyType == typeof(Guid) && (Guid)key.GetValue(row) == Guid.Empty)
            {
                key.SetValue(row, Guid.NewGuid());
            }
            else if (key.PropertyType == typeof(int) && (int)key.GetValue(row) == 0)
            {
                key.SetValue(row, set.AsNoTracking().AsEnumerable().Select(r => (int)key.GetValue(r)).DefaultIfEmpty(0).Max() + 1);
            }
        }

        private static object[] KeyOf(IEntityType entityType, object row)
        {
            return entityType.FindPrimaryKey().Properties.Select(p => p.PropertyInfo.GetValue(row)).ToArray();
        }

        /// <summary>
        /// The row the route key names: the first key form (the route's own, then the primary key) with as many
        /// parts as the route has; null when none fits or a part does not parse.
        /// </summary>
        private static Expression<Func<T, bool>> Match<T>(Route route, IEntityType entityType, string[] key)
        {
            string[] names = route.Keys.Select(k => k.Split(','))
                .Append(entityType.FindPrimaryKey().Properties.Select(p => p.Name).ToArray())
                .FirstOrDefault(k => k.Length == key.Length);
            if (names == null)
            {
                return null;
            }
            ParameterExpression row = Expression.Parameter(typeof(T), "row");
            Expression all = null;
            for (int i = 0; i < names.Length; i++)
            {
                PropertyInfo property = typeof(T).GetProperty(names[i]);
                if (!TryParse(key[i], property.PropertyType, out object value))
                {
                    return null;
                }
                Expression equal = Expression.Equal(Expression.Property(row, property), Expression.Constant(value, property.PropertyType));
                all = all == null ? equal : Expression.AndAlso(all, equal);
            }
            return Expression.Lambda<Func<T, bool>>(all, row);
        }

        private static bool TryParse(string text, Type type, out object value)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            value = null;
            if (plain == typeof(string))
            {
                value = text;
            }
            else if (plain == typeof(Guid) && Guid.TryParse(text, out Guid id))
            {
                value = id;
            }
            else if (plain != typeof(Guid))
            {
                try
                {
                    value = Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
                {
                    return false;
                }
            }
            return value != null;
        }

        /// <summary>
        /// Ids come plain, in upper case, or in braces ({...}, also sent as %7B...%7D).
        /// </summary>
        private static string Unbrace(string segment)
        {
            string text = segment.StartsWith("%7B", StringComparison.OrdinalIgnoreCase) && segment.EndsWith("%7D", StringComparison.OrdinalIgnoreCase)
                ? segment[3..^3] : segment;
            return text.StartsWith('{') && text.EndsWith('}') ? text[1..^1] : text;
        }
    }
}
