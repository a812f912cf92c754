// Stand-in for the maker's framework (TraderX.Core): signs out through the app's MSAL
// authentication page, which ends the Azure AD B2C session.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace TraderX.Core.IdentityModule.Client.AzureAdB2C;

public class AzureAdB2CAuthenticationProvider : IAuthenticationProvider
{
    private readonly NavigationManager _navigation;

    public AzureAdB2CAuthenticationProvider(NavigationManager navigation)
    {
        _navigation = navigation;
    }

    public Task Logout()
    {
        _navigation.NavigateToLogout("authentication/logout");
        return Task.CompletedTask;
    }
}
