// Stand-in for the CRM server's project routes, computed from the store: the participants of one project.
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class ProjectEndpoints
    {
        public static void MapProjectApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            // The participants of the project (id plain or in braces), with their owner; the frame fetches
            // company and contact itself. By role, then phase, as the roles and phases are numbered.
            api.MapGet("/ProjectPart/project/{id}", (string id, CrmStore store) =>
            {
                if (!Guid.TryParse(id.Replace("%7B", "{").Replace("%7D", "}").Trim('{', '}'), out Guid project))
                {
                    return Results.NotFound();
                }
                return Results.Json(store.ProjectParts.AsNoTracking()
                    .Include(p => p.OwnerNavigation)
                    .Where(p => p.Project == project)
                    .OrderBy(p => p.Role == null).ThenBy(p => p.Role).ThenBy(p => p.Phase == null).ThenBy(p => p.Phase)
                    .ToList());
            });
        }
    }
}
