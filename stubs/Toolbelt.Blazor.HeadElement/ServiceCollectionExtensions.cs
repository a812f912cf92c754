// Stand-in for the Toolbelt.Blazor.HeadElement package: registers the helper that Meta uses.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Toolbelt.Blazor.HeadElement;

namespace Toolbelt.Blazor.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddHeadElementHelper(this IServiceCollection services)
    {
        services.TryAddScoped<HeadElementHelper>();
        return services;
    }
}
