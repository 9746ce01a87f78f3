// Stand-in for the CRM server's start-up API: what App asks for once the user is signed in, answered from the store.
using System.Security.Claims;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class StartEndpoints
    {
        public static void MapStartApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            // The caller's employee, or JSON null when the store has none for the name.
            api.MapGet("/employees/GetCurrentUser", (ClaimsPrincipal user, CrmStore store) =>
                JsonOrNull(store.FindEmployee(user.Identity.Name)));

            api.MapGet("/employees/byemail/{email}", (string email, CrmStore store) =>
                JsonOrNull(store.Employees.AsEnumerable().FirstOrDefault(e => string.Equals(e.Mail1, email, StringComparison.OrdinalIgnoreCase))));

            api.MapGet("/AspNetUsers/byusername/{name}", (string name, CrmStore store) =>
            {
                AspNetUser found = store.FindUser(name);
                return found == null ? Results.NotFound() : Results.Json(found);
            });

            // The tenant's owner: the user holding the role named Owner.
            api.MapGet("/aspnetusers/getowner", (CrmStore store) =>
            {
                AspNetUser owner = store.AspNetUsers
                    .Include(u => u.AspNetUserRoles).ThenInclude(ur => ur.Role)
                    .FirstOrDefault(u => u.AspNetUserRoles.Any(ur => ur.Role.Name == "Owner"));
                return owner == null ? Results.NotFound() : Results.Json(owner);
            });

            api.MapGet("/SequenceFormatting/GetSequenceFormat", (CrmStore store) =>
                Results.Json(store.SequenceFormats.OrderBy(f => f.ID).FirstOrDefault()));

            api.MapGet("/currencies", (CrmStore store) => Results.Json(store.Currencies.ToList()));

            api.MapGet("/SettingsGlobal", (CrmStore store) =>
                Results.Json(store.SettingsGlobals.OrderBy(s => s.Id).FirstOrDefault()));

            api.MapGet("/modules", (CrmStore store) => Results.Json(store.Modules.OrderBy(m => m.ShowIndex).ToList()));

            api.MapGet("/CustomLists", (CrmStore store) => Results.Json(store.CustomLists.OrderBy(l => l.ListName).ToList()));

            // A list named Employee made from the store's people (not teams): [{Itemname, Tooltip}].
            api.MapGet("/CustomLists/emplist", (CrmStore store) =>
            {
                var items = store.Employees
                    .Where(e => !e.IsTeam)
                    .OrderBy(e => e.FullName)
                    .Select(e => new CustomListItem { Itemname = e.FullName, Tooltip = e.Mail1 })
                    .ToList();
                return Results.Json(new CustomLists { ListName = "Employee", ListValues = JsonSerializer.Serialize(items) });
            });
        }

        /// <summary>
        /// Results.Json writes no body for null; the client reads the JSON literal null.
        /// </summary>
        private static IResult JsonOrNull(object value)
        {
            return value == null ? Results.Content("null", "application/json") : Results.Json(value);
        }
    }
}
