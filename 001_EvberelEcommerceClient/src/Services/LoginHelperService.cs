/*
 * Redirects the user to login using the campaign id and sign-in policy id taken from bootstrap
 * state.
 */
using System.Threading.Tasks;
using Evberel;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Services;

public class LoginHelperService : ILoginHelperService
{
    private readonly ApplicationConfiguration _applicationConfiguration;
    private readonly AzureADB2CConfiguration _b2cConfig;
    private readonly NavigationManager _navigationManager;
    private readonly IBootstrapState _bootstrapState;

    public LoginHelperService(NavigationManager navigationManager, IBootstrapState bootstrapState)
    {
        _navigationManager = navigationManager;
        _bootstrapState = bootstrapState;
        // Both settings are read once in the constructor, so the bootstrap item must already be
        // loaded when this service is created.
        _applicationConfiguration = _bootstrapState.Bootstrap.GetItem().ApplicationConfiguration;
        _b2cConfig = _bootstrapState.Bootstrap.GetItem().AzureADB2CConfiguration;
    }

    /// <summary>
    /// Contains no await, so the task completes synchronously once navigation is requested.
    /// </summary>
    public async Task RedirectToLogin(string redirectUrl)
    {
        _navigationManager.NavigateToLogin(_applicationConfiguration.CampaignId, _b2cConfig.SignUpSignInPolicyId, redirectUrl);
    }
}
