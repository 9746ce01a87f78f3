using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;

namespace SELVANO.Client.Services.Authorization
{
    /// <summary>
    /// Builds the signed-in user from the token's claims; the role claim comes as an array and becomes
    /// one role claim per role, which [Authorize(Roles = ...)] and App read, and one claim of type "Role" per role,
    /// which ReportSelect reads.
    /// </summary>
    public class CustomUserFactory : AccountClaimsPrincipalFactory<RemoteUserAccount>
    {
        private const string RoleClaim = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

        public CustomUserFactory(IAccessTokenProviderAccessor accessor) : base(accessor)
        {
        }

        public override async ValueTask<ClaimsPrincipal> CreateUserAsync(RemoteUserAccount account, RemoteAuthenticationUserOptions options)
        {
            ClaimsPrincipal user = await base.CreateUserAsync(account, options);
            if (user.Identity is ClaimsIdentity identity && identity.IsAuthenticated
                && account.AdditionalProperties.TryGetValue(RoleClaim, out object roles)
                && roles is JsonElement array && array.ValueKind == JsonValueKind.Array)
            {
                foreach (Claim claim in identity.FindAll(RoleClaim).ToList())
                {
                    identity.RemoveClaim(claim);
                }
                foreach (JsonElement role in array.EnumerateArray())
                {
                    identity.AddClaim(new Claim(RoleClaim, role.GetString()));
                    identity.AddClaim(new Claim("Role", role.GetString()));
                }
            }
            return user;
        }
    }
}
