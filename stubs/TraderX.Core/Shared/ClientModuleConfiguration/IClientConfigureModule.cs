// Stand-in for the maker's framework (TraderX.Core): a module that registers its own services.
namespace TraderX.Core.Shared.ClientModuleConfiguration;

public interface IClientConfigureModule
{
    string ModuleName { get; }

    string ShortDescription { get; }

    void Configure(ClientConfigurationBuilder builder);
}
