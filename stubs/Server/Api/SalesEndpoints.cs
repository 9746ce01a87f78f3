// Stand-in for the CRM server's  routes, computed from the store.
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class SalesEndpoints
    {
        public static void MapSalesApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();
        }
    }
}
