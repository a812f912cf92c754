// Stand-in for the Blazored.SessionStorage package: registers ISessionStorageService.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Blazored.SessionStorage;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
    {
        // Unlike the package, this registers only ISessionStorageService, not
        // ISyncSessionStorageService.
        services.TryAddScoped<ISessionStorageService, SessionStorageService>();
        return services;
    }
}
