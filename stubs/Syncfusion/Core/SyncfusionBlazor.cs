// Stand-in for Syncfusion.Blazor.SyncfusionBlazor: the service registration the client's Program.cs calls.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor
{
    public static class SyncfusionBlazor
    {
        // Registers the services the stand-in's components inject (the app may register them itself too).
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
        {
            services.TryAddScoped<SfDialogService>();
            return services;
        }
    }
}
