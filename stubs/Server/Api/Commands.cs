// Stand-in for the CRM server's command bus (POST api/commands): each area adds the commands it computes with
// Commands.On; the answer is plain text.
using System.Collections.Concurrent;
using System.Security.Claims;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class Commands
    {
        // Servers started side by side (the tests) add their commands at the same time.
        private static readonly ConcurrentDictionary<string, Func<Command, CrmStore, ClaimsPrincipal, Task<string>>> Handlers =
            new ConcurrentDictionary<string, Func<Command, CrmStore, ClaimsPrincipal, Task<string>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The command with this id is answered by the handler (the command, the store, the caller).
        /// </summary>
        public static void On(string commandId, Func<Command, CrmStore, ClaimsPrincipal, Task<string>> handler)
        {
            Handlers[commandId] = handler;
        }

        public static void MapCommands(this IEndpointRouteBuilder app)
        {
            app.MapPost("/api/commands", async (Command command, CrmStore store, ClaimsPrincipal user) =>
                Handlers.TryGetValue(command.CommandId ?? "", out var handler)
                    ? Results.Text(await handler(command, store, user))
                    : Results.NotFound()).RequireAuthorization();
        }
    }
}
