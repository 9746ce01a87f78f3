// Stand-in for BlazorDialog's AddBlazorDialog: registers the dialog service.
using Microsoft.Extensions.DependencyInjection;

namespace BlazorDialog
{
    /// <summary>
    /// The interface resolves to the same scoped service.
    /// </summary>
    public static class BlazorDialogServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazorDialog(this IServiceCollection services)
        {
            services.AddScoped<BlazorDialogService>();
            services.AddScoped<IBlazorDialogService>(sp => sp.GetRequiredService<BlazorDialogService>());
            return services;
        }
    }
}
