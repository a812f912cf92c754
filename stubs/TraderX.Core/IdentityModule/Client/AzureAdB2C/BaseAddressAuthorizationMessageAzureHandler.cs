// Stand-in for the maker's framework (TraderX.Core): attaches the MSAL access token to requests for
// the host's base address. Unlike BaseAddressAuthorizationMessageHandler it lets a request go on
// without a token while nobody is signed in.
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;

namespace TraderX.Core.IdentityModule.Client.AzureAdB2C;

public class BaseAddressAuthorizationMessageAzureHandler : DelegatingHandler
{
    private static readonly TimeSpan Margin = TimeSpan.FromMinutes(5);
    private readonly IAccessTokenProvider _tokens;
    private readonly NavigationManager _navigation;
    private AccessToken _token;

    public BaseAddressAuthorizationMessageAzureHandler(IAccessTokenProvider tokens, NavigationManager navigation)
    {
        _tokens = tokens;
        _navigation = navigation;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (request.RequestUri != null && request.RequestUri.AbsoluteUri.StartsWith(_navigation.BaseUri, StringComparison.OrdinalIgnoreCase))
        {
            var token = await GetToken();
            if (token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
        return await base.SendAsync(request, cancellationToken);
    }

    /// <summary>
    /// Reuses the token until five minutes before it expires.
    /// </summary>
    private async Task<string> GetToken()
    {
        if (_token != null && _token.Expires - Margin > DateTimeOffset.Now)
            return _token.Value;
        try
        {
            var result = await _tokens.RequestAccessToken();
            _token = result.TryGetToken(out var token) ? token : null;
        }
        catch (Exception e) when (e is JSException or InvalidOperationException)
        {
            // MSAL is not in the page or not set up: the request goes without a token.
            _token = null;
        }
        return _token?.Value;
    }
}
