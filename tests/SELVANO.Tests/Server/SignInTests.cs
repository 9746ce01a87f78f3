/*
 * Checks that the fixture's sign-in issues an access token and id_token claims for the user in the
 * SignIn:UserName setting, both carrying the User role. It also checks that the token opens the
 * employee API and that a request without it gets 401.
 */
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;

namespace SELVANO.Tests.Server
{
    public class SignInTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// This URI is used both as a claim type in the access token and as a property name in the
        /// id_token claims JSON.
        /// </summary>
        private const string RoleClaimType = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

        private readonly ServerFixture server;

        public SignInTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task Signing_in_names_the_configured_user_whose_token_opens_the_api()
        {
            string userName = server.Services.GetRequiredService<IConfiguration>()["SignIn:UserName"];

            string token = await server.SignInAsync();

            var access = new JsonWebToken(token);
            Assert.Equal(userName, access.GetPayloadValue<string>("name"));
            Assert.Contains("User", access.Claims.Where(c => c.Type == RoleClaimType).Select(c => c.Value));
            Assert.Equal(userName, server.IdTokenClaims.GetProperty("name").GetString());
            Assert.Contains("User", server.IdTokenClaims.GetProperty(RoleClaimType).EnumerateArray().Select(r => r.GetString()));

            Employee me = await server.CreateApiClient(token).GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");
            // The employee is matched on NormalizedUserName, the upper-cased user name.
            Assert.Equal(userName.ToUpperInvariant(), me.NormalizedUserName);

            // A plain client from CreateClient, with no bearer token set.
            var anonymous = await server.CreateClient().GetAsync("api/employees/GetCurrentUser");
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        }
    }
}
