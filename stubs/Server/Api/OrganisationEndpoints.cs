// Stand-in for the CRM server's organisation routes (employees, teams, users and roles, sidebar, version), computed
// from the store; for the sign-in service's user administration (invitations, role changes, removals), which
// updates the users and roles in the store that the sign-in stand-in issues; and for the vendor's licence server,
// which always refuses: it grants no seats and no valid period.
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class OrganisationEndpoints
    {
        public class InviteRequest
        {
            public string email { get; set; }
            public string orgname { get; set; }
            public string org_id { get; set; }
        }

        public static void MapOrganisationApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            // The areas that still refer to the employee; any blocks its delete.
            api.MapGet("/Employees/checkdata/{id}", (string id, CrmStore store) =>
            {
                if (!TryId(id, out Guid employee))
                {
                    return Results.NotFound();
                }
                var areas = new List<string>();
                void Add(bool used, string area)
                {
                    if (used)
                    {
                        areas.Add(area);
                    }
                }
                Add(store.Companies.Any(c => c.KAM == employee), "Companies");
                Add(store.Contacts.Any(c => c.KAM == employee), "Contacts");
                Add(store.Activities.Any(a => a.Owner == employee) || store.ActivityParties.Any(p => p.Employee == employee), "Activities");
                Add(store.Opportunities.Any(o => o.KAM == employee), "Opportunities");
                Add(store.Projects.Any(p => p.KAM == employee), "Projects");
                Add(store.Campaigns.Any(c => c.Owner == employee) || store.CampaignTargets.Any(t => t.ActionOwner == employee), "Campaigns");
                Add(store.Leads.Any(l => l.owner == employee), "Leads");
                Add(store.Contracts.Any(c => c.Owner == employee), "Contracts");
                Add(store.EmployeeTeams.Any(t => t.Employee == employee || t.Team == employee), "Teams");
                return Results.Json(areas);
            });

            // What the employee owns, per area of the ownership move.
            api.MapGet("/employees/count/{id}", (string id, CrmStore store) =>
                TryId(id, out Guid employee) ? Results.Json(Count(store, employee)) : Results.NotFound());

            // Moves what one employee owns in an area (a name of EmployeeChangeCount) to another.
            api.MapPut("/employees/changeowner/{from}/{to}/{area}", async (string from, string to, string area, CrmStore store) =>
            {
                if (!TryId(from, out Guid source) || !TryId(to, out Guid target) || !store.Employees.Any(e => e.ID == target))
                {
                    return Results.NotFound();
                }
                switch (area.ToLowerInvariant())
                {
                    case "noopenact":
                        await store.Activities.Where(a => a.Owner == source && !a.Completed).ForEachAsync(a => a.Owner = target);
                        break;
                    case "noopenactpart":
                        var open = store.Activities.Where(a => !a.Completed).Select(a => (Guid?)a.ID);
                        await store.ActivityParties.Where(p => p.Employee == source && open.Contains(p.Activity)).ForEachAsync(p => p.Employee = target);
                        break;
                    case "noopencamp":
                        await store.Campaigns.Where(c => c.Owner == source && !c.Completed).ForEachAsync(c => c.Owner = target);
                        break;
                    case "nocompanies":
                        await store.Companies.Where(c => c.KAM == source).ForEachAsync(c => c.KAM = target);
                        break;
                    case "nocontacts":
                        await store.Contacts.Where(c => c.KAM == source).ForEachAsync(c => c.KAM = target);
                        break;
                    case "noopportunities":
                        await store.Opportunities.Where(o => o.KAM == source && !o.Closed).ForEachAsync(o => o.KAM = target);
                        break;
                    case "noopenleads":
                        await store.Leads.Where(l => l.owner == source && l.closed != true).ForEachAsync(l => l.owner = target);
                        break;
                    case "noprojects":
                        await store.Projects.Where(p => p.KAM == source && !p.Closed).ForEachAsync(p => p.KAM = target);
                        break;
                    case "nocontracts":
                        await store.Contracts.Where(c => c.Owner == source && !c.Terminated).ForEachAsync(c => c.Owner = target);
                        break;
                    default:
                        return Results.NotFound();
                }
                await store.SaveChangesAsync();
                return Results.Json(Count(store, source));
            });

            // The people who sign in (not teams, not former employees): the calendar's resources.
            api.MapGet("/employees/GetUsers", (CrmStore store) =>
                Results.Json(store.Employees.Where(e => e.IsUser && !e.IsTeam && e.IsVisible).OrderBy(e => e.FullName).ToList()));

            // The members of one team.
            api.MapGet("/EmployeeTeams/{team}", (string team, CrmStore store) =>
                TryId(team, out Guid id)
                    ? Results.Json(store.EmployeeTeams.AsNoTracking().Include(t => t.EmployeeNavigation).Include(t => t.TeamNavigation)
                        .Where(t => t.Team == id).OrderBy(t => t.EmployeeNavigation.FullName).ToList())
                    : Results.NotFound());

            // The employee's own sidebar menu goes; the default one shows again.
            api.MapPut("/Sidebar/ResetSidebar", async ([FromBody] Guid employee, CrmStore store) =>
            {
                store.Sidebars.RemoveRange(store.Sidebars.Where(s => s.Employee == employee));
                await store.SaveChangesAsync();
                return Results.Ok();
            });

            // The latest update of the installation.
            api.MapGet("/initialize/versionupdate", (CrmStore store) =>
            {
                VersionUpdate latest = store.VersionUpdates.OrderByDescending(v => v.UpdateDate).ThenByDescending(v => v.Id).FirstOrDefault();
                return latest == null ? Results.NotFound() : Results.Json(latest);
            });

            // The licence server's answer for this tenant: it always refuses, with no seats and a period that ends
            // as it starts, whatever the store or the settings hold.
            api.MapGet("/licenseinfo", (IConfiguration config) =>
            {
                DateTime now = DateTime.UtcNow;
                return Results.Json(new Licenseinfo
                {
                    TenantID = int.TryParse(config["Tenant:tenant_id"], out int tenant) ? tenant : null,
                    CustomerRef = config["Tenant:organization"],
                    Type = "None",
                    Description = "No licence",
                    LicenseNumber = 0,
                    StartDate = now,
                    EndDate = now,
                    Trial = false,
                    Created = now
                });
            });

            // The sign-in service's invitation: a login for the address in this organisation, with the User role and
            // not active (activating takes a licence seat).
            api.MapPost("/AuthZero/InviteUser", async (InviteRequest invite, CrmStore store, IConfiguration config) =>
            {
                if (string.IsNullOrWhiteSpace(invite?.email) || invite.org_id != config["Tenant:organization"])
                {
                    return Results.BadRequest();
                }
                if (store.FindUser(invite.email) == null)
                {
                    string id = Guid.NewGuid().ToString();
                    store.AspNetUsers.Add(new AspNetUser { Id = id, UserName = invite.email, Email = invite.email, Active = false });
                    AspNetRole user = store.AspNetRoles.FirstOrDefault(r => r.Name == "User");
                    if (user != null)
                    {
                        store.AspNetUserRoles.Add(new AspNetUserRole { UserId = id, RoleId = user.Id });
                    }
                    await store.SaveChangesAsync();
                }
                return Results.Ok();
            });

            // The user leaves the organisation: the login and its roles go.
            Commands.On("removeuser", async (command, store, caller) =>
            {
                AspNetUser user = await store.AspNetUsers.FirstOrDefaultAsync(u => u.Id == command.Parameters);
                if (user != null)
                {
                    store.AspNetUserRoles.RemoveRange(store.AspNetUserRoles.Where(r => r.UserId == user.Id));
                    store.AspNetUsers.Remove(user);
                    await store.SaveChangesAsync();
                }
                return "";
            });

            // The user's roles become the ids in the body ("id;id;"), those the store knows.
            Commands.On("setuserroles", async (command, store, caller) =>
            {
                if (!await store.AspNetUsers.AnyAsync(u => u.Id == command.Parameters))
                {
                    return "";
                }
                var ids = (command.Body ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
                var roles = await store.AspNetRoles.Where(r => ids.Contains(r.Id)).Select(r => r.Id).ToListAsync();
                store.AspNetUserRoles.RemoveRange(store.AspNetUserRoles.Where(r => r.UserId == command.Parameters));
                store.AspNetUserRoles.AddRange(roles.Select(r => new AspNetUserRole { UserId = command.Parameters, RoleId = r }));
                await store.SaveChangesAsync();
                return "";
            });
        }

        private static EmployeeChangeCount Count(CrmStore store, Guid employee)
        {
            var open = store.Activities.Where(a => !a.Completed).Select(a => (Guid?)a.ID);
            return new EmployeeChangeCount
            {
                NoOpenAct = store.Activities.Count(a => a.Owner == employee && !a.Completed),
                NoOpenActPart = store.ActivityParties.Count(p => p.Employee == employee && open.Contains(p.Activity)),
                NoOpenCamp = store.Campaigns.Count(c => c.Owner == employee && !c.Completed),
                NoCompanies = store.Companies.Count(c => c.KAM == employee),
                NoContacts = store.Contacts.Count(c => c.KAM == employee),
                NoOpportunities = store.Opportunities.Count(o => o.KAM == employee && !o.Closed),
                NoOpenLeads = store.Leads.Count(l => l.owner == employee && l.closed != true),
                NoProjects = store.Projects.Count(p => p.KAM == employee && !p.Closed),
                NoContracts = store.Contracts.Count(c => c.Owner == employee && !c.Terminated)
                // Company and contact teams are not kept by this store: their counts stay 0.
            };
        }

        /// <summary>
        /// Ids come plain or in braces.
        /// </summary>
        private static bool TryId(string text, out Guid id) => Guid.TryParse(text.Trim('{', '}'), out id);
    }
}
