// Stand-in for the CRM's OpenID Connect sign-in provider: discovery, JWKS, authorize (signs in the configured user at once), token (code + PKCE), userinfo and logout.
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Identity
{
    /// <summary>
    /// Issues signed JWTs through an authorization-code flow with PKCE and makes the API accept
    /// them. The authorize endpoint stores a Grant in the singleton Grants dictionary, keyed by a
    /// random code and valid for five minutes. The token endpoint removes that grant once and
    /// checks its expiry, redirect address and S256 challenge. It then signs an access token for
    /// Tenant:audience and an ID token for Tenant:clientid from the same claims, with the nonce
    /// added only before the second. The bearer options built in AddSignIn check a token's issuer
    /// against the base address of the request being served. A token is therefore accepted only
    /// when the API is reached at the scheme, host and path base that issued it. The signed-out
    /// cookie set by either logout route turns away prompt=none until an authorize request without
    /// prompt=none deletes it.
    /// </summary>
    public static class SignIn
    {
        public const string RoleClaimType = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        /// <summary>
        /// An authorization code waiting to be exchanged at the token endpoint.
        /// </summary>
        private const string SignedOutCookie = "signin.signedout";

        public record Grant(string UserName, string RedirectUri, string CodeChallenge, string Nonce, string Scope, DateTime Expires);

        public class Grants : ConcurrentDictionary<string, Grant>
        {
        }

        /// <summary>
        /// The server's base address as the request sees it, e.g. http://127.0.0.1:5000.
        /// </summary>
        public static string BaseAddress(HttpRequest request)
        {
            return $"{request.Scheme}://{request.Host}{request.PathBase}";
        }

        public static string Issuer(HttpRequest request)
        {
            return BaseAddress(request) + "/";
        }

        /// <summary>
        /// The API takes the access tokens this provider signs, and knows the caller by the name claim.
        /// </summary>
        public static void AddSignIn(this IServiceCollection services)
        {
            services.AddSingleton<SigningKey>();
            services.AddSingleton<Grants>();
            services.AddHttpContextAccessor();
            services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
            services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme)
                .Configure<SigningKey, IConfiguration, IHttpContextAccessor>((options, key, config, http) =>
                {
                    options.MapInboundClaims = false;
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        IssuerSigningKey = key.Key,
                        ValidAudience = config["Tenant:audience"],
                        IssuerValidator = (issuer, token, parameters) =>
                            issuer == Issuer(http.HttpContext.Request) ? issuer : throw new SecurityTokenInvalidIssuerException($"Issuer {issuer} is not this server"),
                        NameClaimType = "name",
                        RoleClaimType = RoleClaimType
                    };
                });
            services.AddAuthorization();
        }

        public static void MapSignIn(this IEndpointRouteBuilder app)
        {
            app.MapGet("/.well-known/openid-configuration", (HttpRequest request) =>
            {
                string baseAddress = BaseAddress(request);
                return Results.Json(new
                {
                    issuer = Issuer(request),
                    authorization_endpoint = baseAddress + "/connect/authorize",
                    token_endpoint = baseAddress + "/connect/token",
                    userinfo_endpoint = baseAddress + "/connect/userinfo",
                    end_session_endpoint = baseAddress + "/connect/endsession",
                    jwks_uri = baseAddress + "/.well-known/jwks",
                    response_types_supported = new[] { "code" },
                    response_modes_supported = new[] { "query" },
                    grant_types_supported = new[] { "authorization_code" },
                    subject_types_supported = new[] { "public" },
                    id_token_signing_alg_values_supported = new[] { SecurityAlgorithms.RsaSha256 },
                    code_challenge_methods_supported = new[] { "S256" },
                    token_endpoint_auth_methods_supported = new[] { "none" },
                    scopes_supported = new[] { "openid", "profile", "email" },
                    claims_supported = new[] { "sub", "name", "email", "org_id", "org_name", RoleClaimType }
                });
            });

            app.MapGet("/.well-known/jwks", (SigningKey key) => Results.Json(new { keys = new[] { key.PublicJwk() } }));

            // No password page: the user named in SignIn:UserName is signed in at once.
            app.MapGet("/connect/authorize", (HttpRequest request, IConfiguration config, Grants grants) =>
            {
                var query = request.Query;
                string redirectUri = query["redirect_uri"];
                if (!SameOrigin(request, redirectUri))
                {
                    return Results.BadRequest("redirect_uri must be an address on this server");
                }
                if (query["response_type"] != "code" || query["code_challenge_method"] != "S256" || string.IsNullOrEmpty(query["code_challenge"]))
                {
                    return Results.BadRequest("Only the code flow with PKCE (S256) is served");
                }
                // After a sign-out the silent sign-in (prompt=none) is refused until the user signs in again.
                if (query["prompt"] == "none" && request.Cookies.ContainsKey(SignedOutCookie))
                {
                    return Results.Redirect(QueryHelpers.AddQueryString(redirectUri, new Dictionary<string, string> { ["error"] = "login_required", ["state"] = query["state"] }));
                }
                request.HttpContext.Response.Cookies.Delete(SignedOutCookie);
                string code = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
                grants[code] = new Grant(config["SignIn:UserName"], redirectUri, query["code_challenge"], query["nonce"], query["scope"], DateTime.UtcNow.AddMinutes(5));
                var answer = new Dictionary<string, string> { ["code"] = code };
                if (!string.IsNullOrEmpty(query["state"]))
                {
                    answer["state"] = query["state"];
                }
                return Results.Redirect(QueryHelpers.AddQueryString(redirectUri, answer));
            });

            app.MapPost("/connect/token", async (HttpRequest request, IConfiguration config, Grants grants, SigningKey key, CrmStore store) =>
            {
                var form = await request.ReadFormAsync();
                if (form["grant_type"] != "authorization_code"
                    || !grants.TryRemove(form["code"].ToString(), out Grant grant)
                    || grant.Expires < DateTime.UtcNow
                    || grant.RedirectUri != form["redirect_uri"]
                    || grant.CodeChallenge != Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))))
                {
                    return Results.Json(new { error = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest);
                }
                Dictionary<string, object> claims = UserClaims(store, config, grant.UserName);
                string accessToken = CreateToken(key, Issuer(request), config["Tenant:audience"], claims);
                if (!string.IsNullOrEmpty(grant.Nonce))
                {
                    claims["nonce"] = grant.Nonce;
                }
                string idToken = CreateToken(key, Issuer(request), config["Tenant:clientid"], claims);
                return Results.Json(new
                {
                    access_token = accessToken,
                    id_token = idToken,
                    token_type = "Bearer",
                    expires_in = (int)TokenLifetime.TotalSeconds,
                    scope = grant.Scope
                });
            });

            app.MapGet("/connect/userinfo", (ClaimsPrincipal user, IConfiguration config, CrmStore store) =>
                Results.Json(UserClaims(store, config, user.Identity.Name))).RequireAuthorization();

            // Signing out leaves a cookie that refuses silent sign-ins, then sends the browser back.
            app.MapGet("/connect/endsession", (HttpRequest request) =>
            {
                request.HttpContext.Response.Cookies.Append(SignedOutCookie, "1");
                string target = request.Query["post_logout_redirect_uri"];
                if (!SameOrigin(request, target))
                {
                    return Results.Redirect(BaseAddress(request) + "/");
                }
                string state = request.Query["state"];
                return Results.Redirect(string.IsNullOrEmpty(state) ? target : QueryHelpers.AddQueryString(target, "state", state));
            });

            // The client's sign-out page sends the browser to {authority}/v2/logout?client_id=..&returnTo=..
            app.MapGet("/v2/logout", (HttpRequest request) =>
            {
                request.HttpContext.Response.Cookies.Append(SignedOutCookie, "1");
                string target = request.Query["returnTo"];
                return Results.Redirect(SameOrigin(request, target) ? target : BaseAddress(request) + "/");
            });
        }

        /// <summary>
        /// The claims of both tokens and of userinfo. A name the store does not know signs in with no roles.
        /// </summary>
        private static Dictionary<string, object> UserClaims(CrmStore store, IConfiguration config, string userName)
        {
            AspNetUser user = store.FindUser(userName);
            return new Dictionary<string, object>
            {
                ["sub"] = user?.Id ?? userName,
                ["name"] = user?.UserName ?? userName,
                ["email"] = user?.Email ?? "",
                ["org_id"] = config["Tenant:organization"],
                ["org_name"] = config["Tenant:orgname"],
                [RoleClaimType] = user == null ? Array.Empty<string>() : user.AspNetUserRoles.Select(r => r.Role.Name).ToArray()
            };
        }

        private static string CreateToken(SigningKey key, string issuer, string audience, Dictionary<string, object> claims)
        {
            DateTime now = DateTime.UtcNow;
            return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = issuer,
                Audience = audience,
                IssuedAt = now,
                NotBefore = now,
                Expires = now + TokenLifetime,
                Claims = claims,
                SigningCredentials = key.Credentials
            });
        }

        private static bool SameOrigin(HttpRequest request, string address)
        {
            return Uri.TryCreate(address, UriKind.Absolute, out Uri uri)
                && uri.Scheme == request.Scheme
                && string.Equals(uri.Authority, request.Host.Value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
