// Stand-in for the CRM server's project and lead routes, computed from the store: the participants of one project,
// leads made from the data captured from a mail.
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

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

            // A new open lead for each captured LeadInfo; owner and source are ids (owner also an employee's user
            // name), stored empty when they name none.
            api.MapPost("/leads/createleadinternal", async (List<LeadInfo> infos, ClaimsPrincipal user, CrmStore store) =>
            {
                foreach (LeadInfo info in infos)
                {
                    store.Leads.Add(new Lead
                    {
                        id = Guid.NewGuid(),
                        contactname = info.contactname,
                        contactmail = info.contactmail,
                        contactphone = info.contactphone,
                        contacttitle = info.contacttitle,
                        companyname = info.companyname,
                        companystreet = info.companystreet,
                        companyzip = info.companyzip,
                        companycity = info.companycity,
                        companystate = info.companystate,
                        companycountry = info.companycountry,
                        companyvat = info.companyvat,
                        companyean = info.companyean,
                        notes = info.notes,
                        infotags = info.infotags,
                        owner = Guid.TryParse(info.owner?.Trim('{', '}'), out Guid owner) ? owner : store.FindEmployee(info.owner)?.ID,
                        leadsource = Guid.TryParse(info.leadsource?.Trim('{', '}'), out Guid source) ? source : null,
                        createdon = DateTime.UtcNow,
                        createdby = user.Identity?.Name,
                        closed = false
                    });
                }
                await store.SaveChangesAsync();
                return Results.Ok();
            });
        }
    }
}
