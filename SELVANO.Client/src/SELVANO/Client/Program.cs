/*
 * Configures and starts the WebAssembly client: it registers component libraries and app services,
 * fetches per-tenant sign-in settings from the host before wiring up OpenID Connect
 * authentication, then sets the default cultures from values stored in the browser before running
 * the app. The tenant fetch has to finish before the authentication options are configured, and
 * every culture change has to happen before the host runs.
 */
using Blazored.LocalStorage;
using BlazorDialog;
using SELVANO.Client;
using static SELVANO.Client.Helpers.Utils;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Authorization;
using SELVANO.Client.Services.Toasts;
using SELVANO.Client.Shared;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Popups;
using Syncfusion.Licensing;
using System.Globalization;
using System.Net.Http.Json;


namespace SELVANO.Client;
public class Program
{
    public static async Task Main(string[] args)
    {
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
        var builder = WebAssemblyHostBuilder.CreateDefault(args);

        builder.Services.AddSyncfusionBlazor();

        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // The named client points at the host's base address, and its handler attaches the user's
        // access token to requests sent under that address.
        builder.Services.AddHttpClient("SELVANO.ServerAPI", client => client.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress)).AddHttpMessageHandler<BaseAddressAuthorizationMessageHandler>();
        // Supply HttpClient instances that include access tokens when making requests to the server project
        builder.Services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("SELVANO.ServerAPI"));
        // In WebAssembly there is a single scope for the app's lifetime, so these scoped services
        // behave much like the singletons below.
        builder.Services.AddScoped<AppData>();
        builder.Services.AddScoped<SfDialogService>();
        builder.Services.AddSingleton<SfToastService>();
        builder.Services.AddSingleton<LocalDocHandler>();
        builder.Services.AddSingleton<ISyncfusionStringLocalizer, SyncfusionLocalizer>();

        Console.WriteLine(builder.HostEnvironment.BaseAddress);

        // A plain client is used because the container is not built yet, so the named client above
        // cannot be resolved here.
        using var httpClient = new HttpClient();
        var tenant = new Tenant();

        // If the request fails, the exception is only logged and the default Tenant is kept, so
        // its fields feed the provider options below.
        try
        {
            tenant = await httpClient.GetFromJsonAsync<Tenant>($"{builder.HostEnvironment.BaseAddress}configuration");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Catch: {ex}");
        }

        // The lambda captures the fetched tenant; its assignments run after the Bind call, so
        // authority and client id from the tenant replace any bound values.
        builder.Services.AddOidcAuthentication(options =>
        {
            // Configure your authentication provider options here.
            // For more information, see https://aka.ms/blazor-standalone-auth
            builder.Configuration.Bind("Auth0", options.ProviderOptions);

            // "code" selects the authorization code flow.
            options.ProviderOptions.ResponseType = "code";

            options.ProviderOptions.Authority = tenant.authority;
            options.ProviderOptions.ClientId = tenant.clientid;
            options.ProviderOptions.AdditionalProviderParameters.Add("connection_id", "YOUR_CONNECTION_ID");
            options.ProviderOptions.AdditionalProviderParameters.Add("audience", tenant.audience);
            options.ProviderOptions.AdditionalProviderParameters.Add("organization", tenant.organization);
            options.ProviderOptions.AdditionalProviderParameters.Add("tenantid", tenant.tenant_id);
            // Roles are read from claims of this type, so role checks depend on the token using
            // it.
            options.UserOptions.RoleClaim = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

        }).AddAccountClaimsPrincipalFactory<CustomUserFactory>();

        builder.Services.AddBlazoredLocalStorage();
        builder.Services.AddLocalization();
        builder.Services.AddBlazorDialog();


        var host = builder.Build();

        _ = CultureInfo.CurrentCulture;

        //   intialize IJSRuntime instance

        var jsInterop = host.Services.GetRequiredService<IJSRuntime>();
        //    Get the locale info from local storage via interop
        //    and set it to culture info.


        var sci = await jsInterop.InvokeAsync<string>("cultureInfo.get");
        // A null result leaves the default thread culture unchanged.
        if (sci != null)
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(sci);

        // The check is on the culture name's prefix, so "da-DK" also matches; the custom culture
        // then replaces any stored culture and sets the UI culture too.
        if (System.Globalization.CultureInfo.CurrentCulture.Name.ToLower().StartsWith("da"))
        {
            CultureInfo customCulture = new CultureInfo("da");
            customCulture.DateTimeFormat.DateSeparator = "-";
            customCulture.DateTimeFormat.TimeSeparator = ":";
            customCulture.DateTimeFormat.ShortDatePattern = "dd-MM-yyyy";
            customCulture.DateTimeFormat.ShortTimePattern = "HH:mm";
            customCulture.DateTimeFormat.LongTimePattern = "HH:mm:ss";
            customCulture.DateTimeFormat.MonthDayPattern = "d MMMM";

            // With these separators, 1234.5 formats as "1.234,5".
            customCulture.NumberFormat.NumberDecimalSeparator = ",";
            customCulture.NumberFormat.NumberGroupSeparator = ".";
            customCulture.NumberFormat.CurrencyDecimalSeparator = ",";
            customCulture.NumberFormat.CurrencyGroupSeparator = ".";
            customCulture.NumberFormat.PercentDecimalSeparator = ",";
            customCulture.NumberFormat.PercentGroupSeparator = ".";
            CultureInfo.DefaultThreadCurrentCulture = customCulture;
            CultureInfo.DefaultThreadCurrentUICulture = customCulture;
        }

        // A stored UI culture, if present, overrides the one the Danish branch set.
        var sci2 = await jsInterop.InvokeAsync<string>("cultureUIInfo.get");
        if (sci2 != null)
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(sci2);
        // With none stored, the browser's UI culture is the default the pages read.
        CultureInfo.DefaultThreadCurrentUICulture ??= CultureInfo.CurrentUICulture;

        // Components render only after this call, so they pick up the cultures set above.
        await host.RunAsync();
    }
}
