// Stand-in for the CRM's server and its sign-in provider: store, sign-in, configuration and API; hosts the built client.
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Api;
using SELVANO.Server.Identity;
using SELVANO.Server.Store;

var builder = WebApplication.CreateBuilder(args);
// The built client's files are served from its build output, in every environment.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddDbContext<CrmStore>((services, options) =>
    options.UseInMemoryDatabase(services.GetRequiredService<IConfiguration>()["Store:DatabaseName"]));
builder.Services.ConfigureHttpJsonOptions(options => Json.Configure(options.SerializerOptions));
builder.Services.AddSignIn();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    Seed.Load(scope.ServiceProvider.GetRequiredService<CrmStore>(), Path.Combine(AppContext.BaseDirectory, "seed.json"));
}

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();

app.MapSignIn();

// The tenant the client reads before sign-in: its authority is this server.
app.MapGet("/configuration", (HttpRequest request, IConfiguration config) => Results.Json(new
{
    authority = SignIn.BaseAddress(request),
    clientid = config["Tenant:clientid"],
    audience = config["Tenant:audience"],
    organization = config["Tenant:organization"],
    tenant_id = config["Tenant:tenant_id"]
}));

app.MapStartApi();
app.MapSetupApi();
app.MapCompanyApi();
app.MapActivityApi();
app.MapSalesApi();
app.MapProjectApi();
app.MapCampaignApi();
app.MapDashboardApi();
app.MapOrganisationApi();
app.MapIntegrationApi();
app.MapCommands();
app.MapCrud();
app.MapODataSets();

// Page addresses get the client's index.html; an unknown address under these answers 404.
foreach (string prefix in new[] { "api", "odata", "connect", "configuration" })
{
    app.MapFallback($"/{prefix}/{{**rest}}", () => Results.NotFound());
}
app.MapFallbackToFile("index.html");

app.Run();

public partial class Program
{
}
