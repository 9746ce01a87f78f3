using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using AngleSharp.Dom;
using Blazored.LocalStorage;
using BlazorDialog;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Authorization;
using SELVANO.Client.Services.Toasts;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Popups;
using Xunit;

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
            // As the client's start does when the browser has no culture stored.
            CultureInfo.DefaultThreadCurrentUICulture ??= CultureInfo.CurrentUICulture;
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
            // The client's own settings (wwwroot/appsettings.json), as the browser host loads them.
            Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddJsonFile(ClientSettings()).Build());
        }

        private static string ClientSettings()
        {
            var folder = new System.IO.DirectoryInfo(AppContext.BaseDirectory);
            while (!System.IO.File.Exists(System.IO.Path.Combine(folder.FullName, "SELVANO.sln")))
            {
                folder = folder.Parent;
            }
            return System.IO.Path.Combine(folder.FullName, "SELVANO.Client", "wwwroot", "appsettings.json");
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

        /// <summary>
        /// Renders the app as the browser starts it, waits until its start-up has filled AppData, then
        /// goes to the page at <paramref name="route"/> as a link in the layout would.
        /// </summary>
        public IRenderedComponent<App> OpenPage(string route)
        {
            IRenderedComponent<App> app = Render<App>();
            AppData appData = Services.GetRequiredService<AppData>();
            app.WaitForAssertion(() => Assert.NotNull(appData.CustomLists), Wait);
            app.InvokeAsync(() => Services.GetRequiredService<NavigationManager>().NavigateTo(route));
            return app;
        }

        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(40);

        /// <summary>
        /// The employee the sign-in stand-in signs in (Kim Berg, seed.json).
        /// </summary>
        public static readonly Guid Kim = new Guid("8e3f2a10-4b7c-4d2e-9f61-2c5a7b9e1001");

        /// <summary>
        /// Clicks the element once it is there (given <paramref name="text"/>, the one of them showing exactly that
        /// text). Returns when the click has been dispatched and rendered; its handler may still be awaiting.
        /// </summary>
        public static void Click(IRenderedComponent<App> app, string selector, string text = null)
        {
            Raise(app, () => text == null ? app.Find(selector) : app.FindAll(selector).Single(e => e.TextContent.Trim() == text), e => e.ClickAsync(new MouseEventArgs()));
        }

        /// <summary>
        /// Clicks as <see cref="Click"/> does and completes when the click's handler has finished, e.g. an Add whose
        /// page gives the form its blank record 200 ms after opening the dialog, or a Save. Not for a handler that
        /// waits for an answer from a dialog.
        /// </summary>
        public static Task ClickAndWaitAsync(IRenderedComponent<App> app, string selector)
        {
            return Raise(app, () => app.Find(selector), e => e.ClickAsync(new MouseEventArgs()));
        }

        /// <summary>
        /// Clicks the grid cell that shows exactly <paramref name="text"/>, as a user picks a row.
        /// </summary>
        public static void ClickCell(IRenderedComponent<App> app, string grid, string text)
        {
            Click(app, grid + " tbody td", text);
        }

        /// <summary>
        /// Changes the value of the element (the <paramref name="index"/>th of those matching) once it is there.
        /// </summary>
        public static void Change(IRenderedComponent<App> app, string selector, object value, int index = 0)
        {
            Raise(app, () => app.FindAll(selector)[index], e => e.ChangeAsync(value));
        }

        /// <summary>
        /// A set-up list as a user runs it: adds a row for each of <paramref name="names"/> with the page's Add button
        /// and its dialog's name field, opens the first again, renames it to <paramref name="renamed"/> (after
        /// <paramref name="edit"/> has filled any other field) and saves, then opens the last and deletes it through
        /// the confirm dialog. Each step is awaited in the grid.
        /// </summary>
        public static async Task AddEditDeleteAsync(IRenderedComponent<App> app, string add, string[] names, string renamed,
            string grid = "#Grid", string confirm = "#confirm-dialog .btn-primary", Action edit = null)
        {
            foreach (string name in names)
            {
                await ClickAndWaitAsync(app, add);
                Change(app, "#name", name);
                await ClickAndWaitAsync(app, "input[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(name, app.Find(grid).TextContent), Wait);
            }

            OpenRow(app, grid, names[0]);
            Change(app, "#name", renamed);
            edit?.Invoke();
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains(renamed, app.Find(grid).TextContent), Wait);

            OpenRow(app, grid, names[^1]);
            Click(app, "input[value='Delete']");
            Click(app, confirm);
            app.WaitForAssertion(() => Assert.DoesNotContain(names[^1], app.Find(grid).TextContent), Wait);
        }

        /// <summary>
        /// Clicks the row showing <paramref name="name"/> and waits until the dialog's name field holds it.
        /// </summary>
        public static void OpenRow(IRenderedComponent<App> app, string grid, string name)
        {
            ClickCell(app, grid, name);
            app.WaitForAssertion(() => Assert.Equal(name, app.Find("#name").GetAttribute("value")), Wait);
        }

        /// <summary>
        /// Opens the dialog with Add and saves it empty: the form shows <paramref name="message"/>.
        /// </summary>
        public static async Task SaveEmptyAsync(IRenderedComponent<App> app, string add, string message)
        {
            await ClickAndWaitAsync(app, add);
            Click(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains(message, app.Find(".validation-message").TextContent), Wait);
        }

        /// <summary>
        /// Waits until the element is there, then finds it and raises its event in one step on the renderer's
        /// dispatcher, so no render comes between finding and raising. Gives the handler's task.
        /// </summary>
        private static Task Raise(IRenderedComponent<App> app, Func<IElement> find, Func<IElement, Task> raise)
        {
            app.WaitForAssertion(() => find(), Wait);
            Task handler = null;
            app.InvokeAsync(() => { handler = raise(find()); }).GetAwaiter().GetResult();
            return handler;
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
