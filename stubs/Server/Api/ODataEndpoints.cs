// Stand-in for the CRM server's OData feed (odata/<set>[/<function>()]) that the grids read: each set is a query
// over the store narrowed by the extra parameters the client adds, then $filter/$orderby/$skip/$top/$select/$expand.
using System.Collections;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.OData;
using Microsoft.AspNetCore.OData.Extensions;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Query.Wrapper;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Microsoft.OData.UriParser;
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class ODataEndpoints
    {
        private static readonly Dictionary<string, Func<ODataParams, IQueryable>> Reads = new Dictionary<string, Func<ODataParams, IQueryable>>(StringComparer.OrdinalIgnoreCase);
        private static readonly ODataConventionModelBuilder Builder = new ODataConventionModelBuilder();
        private static readonly IEdmModel Model;
        private static readonly IServiceProvider Container;
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions();

        static ODataEndpoints()
        {
            ODataSets.Register();
            Model = Builder.GetEdmModel();
            var options = new ODataOptions();
            options.EnableQueryFeatures();
            // Names in the URLs come in any case: sets, properties, navigations, functions.
            options.AddRouteComponents("odata", Model, services =>
                services.AddSingleton<ODataUriResolver>(new ODataUriResolver { EnableCaseInsensitive = true }));
            Container = options.GetRouteServices("odata");
            Json.Configure(JsonOptions);
            JsonOptions.Converters.Add(new SelectExpandWrapperConverter());
        }

        /// <summary>
        /// Adds a set (and, with a function, "set/function()"): its rows as a query over the store for the
        /// parameters of the request.
        /// </summary>
        internal static void Set<T>(string set, Func<ODataParams, IQueryable<T>> read, string function = null) where T : class
        {
            if (Builder.EntitySets.All(s => !string.Equals(s.Name, set, StringComparison.OrdinalIgnoreCase)))
            {
                Builder.EntitySet<T>(set);
            }
            Reads[function == null ? set : set + "/" + function] = read;
        }

        public static void MapODataSets(this IEndpointRouteBuilder app)
        {
            app.MapGet("/odata/{set}/{function?}", Read).RequireAuthorization();
        }

        private static IResult Read(string set, string function, HttpContext context, CrmStore store)
        {
            string name = function == null ? set : set + "/" + (function.EndsWith("()") ? function[..^2] : function);
            if (!Reads.TryGetValue(name, out var read))
            {
                return Results.NotFound();
            }
            IEdmEntitySet entitySet = Model.EntityContainer.EntitySets().First(s => string.Equals(s.Name, set, StringComparison.OrdinalIgnoreCase));

            var extra = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            NormalizeQuery(context.Request, extra);
            IQueryable rows = read(new ODataParams(store, extra, context.User));

            using IServiceScope scope = Container.CreateScope();
            var path = new ODataPath(new EntitySetSegment(entitySet));
            var feature = context.Request.ODataFeature();
            feature.Services = scope.ServiceProvider;
            feature.Model = Model;
            feature.Path = path;
            // The store's queries compare with nulls as a database does; rows made in memory need the checks.
            var settings = new ODataQuerySettings
            {
                HandleNullPropagation = rows is EnumerableQuery ? HandleNullPropagationOption.True : HandleNullPropagationOption.False,
                EnsureStableOrdering = false,
                // Date literals are UTC, as the store's dates are.
                TimeZone = TimeZoneInfo.Utc
            };
            try
            {
                var query = new ODataQueryOptions(new ODataQueryContext(Model, rows.ElementType, path), context.Request);
                IQueryable filtered = query.Filter == null ? rows : query.Filter.ApplyTo(rows, settings);
                int count = filtered.Cast<object>().Count();
                List<object> value = ((IEnumerable)query.ApplyTo(rows, settings)).Cast<object>().ToList();
                return Results.Json(new Dictionary<string, object> { ["@odata.count"] = count, ["value"] = value }, JsonOptions);
            }
            catch (ODataException e)
            {
                return Results.BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Rewrites the query string into what the OData parser takes: repeated $filter options AND-ed,
        /// blanks around the commas of $expand and $select lists dropped. Every other parameter goes to extra, decoded
        /// until stable (the client escapes some values itself).
        /// </summary>
        private static void NormalizeQuery(HttpRequest request, Dictionary<string, string> extra)
        {
            var options = new List<KeyValuePair<string, string>>();
            foreach (var (name, values) in QueryHelpers.ParseQuery(request.QueryString.Value))
            {
                string key = name.StartsWith('$') ? name.ToLowerInvariant() : name;
                if (!key.StartsWith('$'))
                {
                    extra[key] = Decode(values.LastOrDefault());
                }
                else if (key == "$filter")
                {
                    options.Add(new(key, values.Count == 1 ? values[0] : string.Join(" and ", values.Select(v => "(" + v + ")"))));
                }
                else if (key == "$expand" || key == "$select")
                {
                    options.Add(new(key, Regex.Replace(string.Join(",", values), @"\s*,\s*", ",").Trim()));
                }
                else
                {
                    options.Add(new(key, values.LastOrDefault()));
                }
            }
            request.QueryString = QueryString.Create(options);
        }

        private static string Decode(string value)
        {
            string decoded = value ?? "";
            for (string next = Uri.UnescapeDataString(decoded); next != decoded; next = Uri.UnescapeDataString(decoded))
            {
                decoded = next;
            }
            return decoded;
        }
    }
}
