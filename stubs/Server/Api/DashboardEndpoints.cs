// Stand-in for the CRM server's  routes, computed from the store.
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class DashboardEndpoints
    {
        public static void MapDashboardApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();
        }
    }
}
