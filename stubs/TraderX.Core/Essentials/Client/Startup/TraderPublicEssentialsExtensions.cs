// Stand-in for the maker's framework (TraderX.Core): brings in the program's client modules.
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using TraderX.Core.Essentials.Client.Models;
using TraderX.Core.Shared.ClientModuleConfiguration;

namespace TraderX.Core.Essentials.Client.Startup;

public static class TraderPublicEssentialsExtensions
{
    /// <summary>
    /// Runs each module's Configure, in the list's order, and registers the module itself as an
    /// IClientConfigureModule, so that the app can find the modules' assemblies.
    /// </summary>
    public static IServiceCollection AddTraderPublicEssentials(this IServiceCollection services, WebAssemblyHostBuilder builder, ModuleList modules)
    {
        var configuration = new ClientConfigurationBuilder(services);
        foreach (var type in modules.Modules)
        {
            var module = (IClientConfigureModule)Activator.CreateInstance(type);
            module.Configure(configuration);
            services.AddSingleton(module);
        }
        return services;
    }
}
