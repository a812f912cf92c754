// Stand-in for the maker's framework (TraderX.Core): what a module's Configure may register into.
using Microsoft.Extensions.DependencyInjection;

namespace TraderX.Core.Shared.ClientModuleConfiguration;

public class ClientConfigurationBuilder
{
    public ClientConfigurationBuilder(IServiceCollection services)
    {
        Services = services;
    }

    public IServiceCollection Services { get; }
}
