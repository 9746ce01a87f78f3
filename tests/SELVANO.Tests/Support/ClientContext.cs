using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using BlazorDialog;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Authorization;
using SELVANO.Client.Services.Toasts;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// A bUnit context with the services the client's Program.cs registers, the server stand-in's API as the
    /// app's HttpClient and the user signed in through the stand-in: its id_token claims made into the user by
    /// the client's own CustomUserFactory. JavaScript calls are answered loosely (default values).
    /// </summary>
    public class ClientContext : BunitContext
    {
        private const string RoleClaim = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

        public ClientContext(HttpClient api, ClaimsPrincipal user)
        {
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddSyncfusionBlazor();
            Services.AddSingleton(api);
            Services.AddScoped<AppData>();
            Services.AddScoped<SfDialogService>();
            Services.AddSingleton<SfToastService>();
            Services.AddSingleton<LocalDocHandler>();
            Services.AddSingleton<ISyncfusionStringLocalizer, SyncfusionLocalizer>();
            Services.AddBlazoredLocalStorage();
            Services.AddLocalization();
            Services.AddBlazorDialog();
            // The framework's own authorization in place of bUnit's placeholders, so [Authorize(Roles)] reads the user.
            Services.AddAuthorizationCore();
            Services.AddTransient<IAuthorizationService, DefaultAuthorizationService>();
            Services.AddSingleton<IAuthorizationPolicyProvider, DefaultAuthorizationPolicyProvider>();
            Services.AddSingleton<AuthenticationStateProvider>(new SignedIn(user));
        }

        /// <summary>
        /// Signs in through the server stand-in and gives a context for that user.
        /// </summary>
        public static async Task<ClientContext> SignInAsync(ServerFixture server)
        {
            string token = await server.SignInAsync();
            RemoteUserAccount account = server.IdTokenClaims.Deserialize<RemoteUserAccount>();
            var options = new RemoteAuthenticationUserOptions
            {
                AuthenticationType = server.IdTokenClaims.GetProperty("aud").GetString(),
                NameClaim = "name",
                RoleClaim = RoleClaim
            };
            ClaimsPrincipal user = await new CustomUserFactory(null).CreateUserAsync(account, options);
            return new ClientContext(server.CreateApiClient(token), user);
        }

        private class SignedIn : AuthenticationStateProvider
        {
            private readonly Task<AuthenticationState> state;

            public SignedIn(ClaimsPrincipal user)
            {
                state = Task.FromResult(new AuthenticationState(user));
            }

            public override Task<AuthenticationState> GetAuthenticationStateAsync() => state;
        }
    }
}
