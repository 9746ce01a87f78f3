using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using SELVANO.Server.Store;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// stubs/Server in-process, with a fresh store of its own (seeded from seed.json). Settings can
    /// be overridden, e.g. "SignIn:UserName" to sign in someone else.
    /// </summary>
    public class ServerFixture : WebApplicationFactory<global::Program>
    {
        public static readonly Uri BaseAddress = new Uri("http://localhost/");

        private readonly Dictionary<string, string> settings = new Dictionary<string, string>
        {
            ["Store:DatabaseName"] = "crm-" + Guid.NewGuid().ToString("N")
        };

        /// <summary>
        /// Overrides a setting of the server, before its first use:
        /// <c>new ServerFixture().With("SignIn:UserName", "someone@example.com")</c>.
        /// </summary>
        public ServerFixture With(string key, string value)
        {
            settings[key] = value;
            return this;
        }

        /// <summary>
        /// The payload of the last id_token SignInAsync got: what the browser hands the client's
        /// user factory (sub, name, email, org_id, org_name, the role array, ...).
        /// </summary>
        public JsonElement IdTokenClaims { get; private set; }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.ConfigureAppConfiguration(config => config.AddInMemoryCollection(settings));
        }

        /// <summary>
        /// Signs in as a browser does (code flow with PKCE): the tenant, the discovery document,
        /// authorize, then the token endpoint. Returns the access token.
        /// </summary>
        public async Task<string> SignInAsync()
        {
            HttpClient browser = CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, BaseAddress = BaseAddress });
            JsonElement tenant = await browser.GetFromJsonAsync<JsonElement>("configuration");
            JsonElement discovery = await browser.GetFromJsonAsync<JsonElement>(".well-known/openid-configuration");
            string clientId = tenant.GetProperty("clientid").GetString();
            string redirectUri = BaseAddress + "authentication/login-callback";
            string verifier = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
            string state = Guid.NewGuid().ToString("N");

            string authorize = QueryHelpers.AddQueryString(discovery.GetProperty("authorization_endpoint").GetString(), new Dictionary<string, string>
            {
                ["client_id"] = clientId,
                ["redirect_uri"] = redirectUri,
                ["response_type"] = "code",
                ["scope"] = "openid profile",
                ["state"] = state,
                ["nonce"] = Guid.NewGuid().ToString("N"),
                ["code_challenge"] = Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))),
                ["code_challenge_method"] = "S256",
                ["audience"] = tenant.GetProperty("audience").GetString(),
                ["organization"] = tenant.GetProperty("organization").GetString(),
                ["tenantid"] = tenant.GetProperty("tenant_id").GetString()
            });
            HttpResponseMessage signedIn = await browser.GetAsync(authorize);
            if (signedIn.StatusCode != HttpStatusCode.Redirect)
            {
                throw new InvalidOperationException($"authorize answered {signedIn.StatusCode}");
            }
            var back = QueryHelpers.ParseQuery(signedIn.Headers.Location.Query);
            if (back["state"] != state)
            {
                throw new InvalidOperationException("authorize lost the state");
            }

            HttpResponseMessage answer = await browser.PostAsync(discovery.GetProperty("token_endpoint").GetString(), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "authorization_code",
                ["code"] = back["code"],
                ["redirect_uri"] = redirectUri,
                ["code_verifier"] = verifier,
                ["client_id"] = clientId
            }));
            answer.EnsureSuccessStatusCode();
            JsonElement tokens = await answer.Content.ReadFromJsonAsync<JsonElement>();
            IdTokenClaims = JsonDocument.Parse(Base64UrlEncoder.Decode(tokens.GetProperty("id_token").GetString().Split('.')[1])).RootElement;
            return tokens.GetProperty("access_token").GetString();
        }

        /// <summary>
        /// A client for the API as the app has it: base address http://localhost/, the bearer token on every call,
        /// each answer given on a later turn as a browser's fetch gives it.
        /// </summary>
        public HttpClient CreateApiClient(string token)
        {
            HttpClient client = CreateDefaultClient(BaseAddress, new LaterTurnHandler(), new RedirectHandler(), new CookieContainerHandler());
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        /// <summary>
        /// The in-process server may answer before the caller awaits, and the page would then go on without
        /// rendering in between, which a browser never does (e.g. LeadIncomingBrowser's grid reference).
        /// </summary>
        private sealed class LaterTurnHandler : DelegatingHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
                await Task.Yield();
                return response;
            }
        }

        /// <summary>
        /// Reads the store in a scope of its own.
        /// </summary>
        public T ReadStore<T>(Func<CrmStore, T> read)
        {
            using IServiceScope scope = Services.CreateScope();
            return read(scope.ServiceProvider.GetRequiredService<CrmStore>());
        }

        /// <summary>
        /// Changes the store in a scope of its own and saves.
        /// </summary>
        public void ChangeStore(Action<CrmStore> change)
        {
            using IServiceScope scope = Services.CreateScope();
            CrmStore store = scope.ServiceProvider.GetRequiredService<CrmStore>();
            change(store);
            store.SaveChanges();
        }
    }
}
