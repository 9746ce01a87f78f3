// Stand-in for the CRM server's set-up computations: what still uses a relation type, and infotags renamed or
// removed by their text when their pick-list entry is.
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class SetupEndpoints
    {
        public static void MapSetupApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            // The areas that still refer to the relation; any blocks its delete.
            api.MapGet("/Relations/checkdata/{id:guid}", (Guid id, CrmStore store) =>
            {
                var areas = new List<string>();
                if (store.Companies.Any(c => c.RelationPrim == id || c.RelationSec == id))
                {
                    areas.Add("Companies");
                }
                if (store.EconSettings.Any(s => s.DefaultRelation == id || s.NoAccesRelation == id))
                {
                    areas.Add("ERP settings");
                }
                if (store.KpiRules.Any(r => r.CompanyRelation == id))
                {
                    areas.Add("KPI rules");
                }
                return Results.Json(areas);
            });

            // Every infotag with the old text (the route) gets the new text (the body).
            api.MapPut("/InfoTags/PutInfoTags/{text}", async (string text, [FromBody] string newText, CrmStore store) =>
            {
                text = text.Replace("%2F", "/", StringComparison.OrdinalIgnoreCase);
                foreach (var tag in store.InfoTags.Where(t => t.Text == text))
                {
                    tag.Text = newText;
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // One infotag by its id, or every infotag with this text (a pick-list entry was deleted).
            api.MapDelete("/InfoTags/{key}", async (string key, CrmStore store) =>
            {
                key = key.Replace("%2F", "/", StringComparison.OrdinalIgnoreCase);
                bool isId = Guid.TryParse(key.Trim('{', '}'), out Guid id);
                var tags = await store.InfoTags.Where(t => isId ? t.ID == id : t.Text == key).ToListAsync();
                if (isId && tags.Count == 0)
                {
                    return Results.NotFound();
                }
                store.InfoTags.RemoveRange(tags);
                await store.SaveChangesAsync();
                return Results.NoContent();
            });
        }
    }
}
