// Stand-in for the maker's framework (TraderX.Core): the client module of sign-in through Azure AD B2C.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using TraderX.Core.Essentials.Client.Startup;
using TraderX.Core.IdentityModule.Client;
using TraderX.Core.IdentityModule.Client.AzureAdB2C;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Shared.ClientModuleConfiguration;

namespace TraderX.Core.AuthenticationModule.Client;

public class AuthenticationClientConfigureModule : IClientConfigureModule
{
    public string ModuleName => "TraderX Authentication Client";

    public string ShortDescription => "Sign-in through Azure AD B2C: the signed-in user, sign-out and tokens on API calls.";

    public void Configure(ClientConfigurationBuilder builder)
    {
        builder.Services.TryAddScoped<IBootstrapper, Bootstrapper>();
        builder.Services.TryAddScoped<IAuthenticationProvider, AzureAdB2CAuthenticationProvider>();
        builder.Services.TryAddEnumerable(ServiceDescriptor.Scoped<IModuleScript, AzureAdB2CAuthenticationModuleScript>());
        builder.Services.TryAddScoped<BaseAddressAuthorizationMessageAzureHandler>();
    }
}
