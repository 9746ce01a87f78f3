// Stand-in for the CRM server's  routes, computed from the store.
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class ProjectEndpoints
    {
        public static void MapProjectApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();
        }
    }
}
