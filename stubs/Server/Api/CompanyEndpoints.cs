// Stand-in for the CRM server's  routes, computed from the store.
using SELVANO.Server.Store;

namespace SELVANO.Server.Api
{
    public static class CompanyEndpoints
    {
        public static void MapCompanyApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();
        }
    }
}
