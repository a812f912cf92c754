// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: the service registrations the app calls.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace BlazorPro.BlazorSize;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Needed by MediaQueryList and MediaQuery.
    /// </summary>
    public static IServiceCollection AddMediaQueryService(this IServiceCollection services)
    {
        services.TryAddScoped<BlazorSizeScript>();
        return services;
    }

    /// <summary>
    /// Registers IResizeListener.
    /// </summary>
    public static IServiceCollection AddResizeListener(this IServiceCollection services)
    {
        services.TryAddScoped<BlazorSizeScript>();
        services.TryAddScoped<IResizeListener, ResizeListener>();
        return services;
    }
}
