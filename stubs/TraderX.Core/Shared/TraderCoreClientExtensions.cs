// Stand-in for the maker's framework (TraderX.Core): registers the framework's client services.
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using TraderX.Core.Essentials.Client.Serialization;
using TraderX.Core.Essentials.Client.Services;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Shared.Serialization;

namespace TraderX.Core.Shared;

public static class TraderCoreClientExtensions
{
    /// <summary>
    /// Only adds what is not registered yet, so a program's own registration stands.
    /// </summary>
    public static IServiceCollection AddTraderCoreClient(this IServiceCollection services, WebAssemblyHostBuilder builder)
    {
        services.AddBlazoredLocalStorage();
        services.TryAddSingleton<IRenderMode, BrowserRenderMode>();
        services.TryAddScoped<ICookieStorage, CookieStorage>();
        services.TryAddScoped<IBootstrapper, Bootstrapper>();
        services.TryAddScoped<DOMUtils>();
        services.TryAddScoped<BrowserService>();
        return services;
    }
}
