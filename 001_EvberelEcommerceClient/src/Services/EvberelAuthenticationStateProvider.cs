/*
 * Extends the MSAL remote authentication service so that completing sign-in alternates between two
 * paths. A call that reaches the base implementation caches its result. The next call clears that
 * cache and reports OperationCompleted without processing the redirect again.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Options;
using Microsoft.Authentication.WebAssembly.Msal.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Services;

public class EvberelAuthenticationStateProvider : RemoteAuthenticationService<RemoteAuthenticationState, RemoteUserAccount, MsalProviderOptions>
{
    public EvberelAuthenticationStateProvider(IJSRuntime jsRuntime, IOptionsSnapshot<RemoteAuthenticationOptions<MsalProviderOptions>> options, NavigationManager navigation, AccountClaimsPrincipalFactory<RemoteUserAccount> accountClaimsPrincipalFactory)
        : base(jsRuntime, options, navigation, accountClaimsPrincipalFactory)
    {
    }
    
    /// <summary>
    /// Serves only as a marker for the next call; the cached result itself is never returned again.
    /// </summary>
    private RemoteAuthenticationResult<RemoteAuthenticationState> CachedAuthenticationResult { get; set; }

    /// <summary>
    /// Solves some problem with msal redirect url only being processed once and application shutting down before
    /// it arrives
    /// Code based on https://stackoverflow.com/questions/56473350/aadb2c-how-to-avoid-multiple-sign-in-flows-during-the-login-process
    /// </summary>
    public override async Task<RemoteAuthenticationResult<RemoteAuthenticationState>> CompleteSignInAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context)
    {
        // Example: call one runs the base and caches its result, call two clears the cache and
        // returns the empty completed result, and call three runs the base again.
        if (CachedAuthenticationResult != null)
        {
            CachedAuthenticationResult = null;
            return new RemoteAuthenticationResult<RemoteAuthenticationState>()
            {
                Status = RemoteAuthenticationStatus.OperationCompleted,
                State = null,
                ErrorMessage = null
            };
        }

        var result = await base.CompleteSignInAsync(context);
        // Set only after the base call returns, so a base call that throws leaves the cache as it
        // was.
        CachedAuthenticationResult = result;
        return result;
    }
}
