/*
 * Runs the sign-in and sign-out page. On browser-side initialization it reads bootstrap
 * configuration, builds extra claims and a policy from the query string, and passes them to a
 * JavaScript setup call before the authenticator works. A returnUrl in the query is re-issued as a
 * login navigation so that it travels as navigation state. After sign-in, a static task makes
 * repeated completions wait on a single run of token fetch, login and analytics. Sign-out clears
 * the stored auth items and the token cookie.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Shared.Extensions;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Shared.Serialization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace Evberel.Ecommerce.Client.Pages;

[Route("/authentication/{action}")]
[Layout(typeof(AuthLayout))]
public partial class Authentication : ComponentBase
{
    [Inject] private IStringLocalizer<Authentication> _localizer { get; set; }
    [Inject] private IJSRuntime _jsRunTime { get; set; }
    [Inject] private IBootstrapState _bootstrapState { get; set; }
    [Inject] ICookieStorage _cookieStorage { get; set; }
    [Inject] private IBootstrapper _bootstrapper { get; set; }
    [Inject] private IRenderMode _renderMode { get; set; }
    [Inject] private IGoogleAnalyticService _googleAnalyticService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IAuthState _authState { get; set; }
    [Parameter] public string Action { get; set; }
    [Inject] private IAccessTokenProvider _accessTokenProvider { get; set; }

    /// <summary>
    /// Only set to false inside the in-process runtime branch, so it stays true during server-side
    /// rendering.
    /// </summary>
    private bool _isAwaitingAuthentication = true;
    /// <summary>
    /// Static, so it is shared by every instance. Nothing here resets it to null, so once set, each
    /// later sign-in completion only awaits it.
    /// </summary>
    public static TaskCompletionSource LoginTask;
    private ApplicationConfiguration _applicationConfiguration;
    private AzureADB2CConfiguration _b2cConfig;
    
    /// <summary>
    /// Maps the route's action segment to localized status text. Any unrecognized segment falls to
    /// the generic text.
    /// </summary>
    private string ActionText =>
        Action switch
        {
            "login" => _localizer["Signing In..."],
            "login-callback" => _localizer["Completing Sign In..."],
            "login-failed" => _localizer["Sign In Failed"],
            "logout" => _localizer["Signing Out"],
            "logout-callback" => _localizer["Completing Sign Out"],
            "logout-failed" => _localizer["Sign Out Failed"],
            _ => _localizer["Authenticating..."]
        };

    protected override async Task OnInitializedAsync()
    {
        var bootstrapInfo = _bootstrapState.Bootstrap.GetItem();
        _applicationConfiguration = bootstrapInfo.ApplicationConfiguration;
        _b2cConfig = bootstrapInfo.AzureADB2CConfiguration;
        // An in-process JS runtime exists only when running in the browser under WebAssembly, so
        // prerendering skips the MSAL setup entirely.
        if (_jsRunTime is IJSInProcessRuntime)
        {
            var location = new Uri(_navigationManager.Uri);
            var query = QueryHelpers.ParseQuery(location.Query);
            var claims = new Dictionary<string, string>();
            // Defaults to the configured sign-up/sign-in policy unless a non-blank policy query
            // value overrides it below.
            var policy = _b2cConfig.SignUpSignInPolicyId;
            if (query.ContainsKey("campaign-id"))
            {
                var campaignId = query["campaign-id"].FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(campaignId))
                {
                    claims = new Dictionary<string, string>()
                    {
                        { "campaignID", campaignId }
                    };
                }
            }
            // This assigns a new dictionary rather than adding to it. With both campaign-id=7 and
            // claim-profile=x, only id_token_hint=x is sent and the campaign claim is dropped.
            if (query.ContainsKey("claim-profile"))
            {
                var claimProfile = query["claim-profile"].FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(claimProfile))
                {
                    claims = new Dictionary<string, string>()
                    {
                        { "id_token_hint", claimProfile }
                    };
                }
            }
            if (query.ContainsKey("policy"))
            {
                var customerPolicy = query["policy"].FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(customerPolicy))
                {
                    policy = customerPolicy;
                }
            }
            // Claims is an empty dictionary when neither query key has a non-blank value.
            await _jsRunTime.InvokeVoidAsync("AuthenticationService.setupMsal", new { claims, policy });
            // The authenticator view takes the return address from the navigation state, not the
            // query, so a returnUrl in the query is handed on as that state.
            if (Action == RemoteAuthenticationActions.LogIn && _navigationManager.HistoryEntryState == null
                && query.TryGetValue("returnUrl", out var returnUrl) && !string.IsNullOrWhiteSpace(returnUrl))
            {
                // Waits for the location change so that the login state is in place before the
                // flag is cleared. The handler is removed afterwards so it does not fire on later
                // navigation.
                var stateTaken = new TaskCompletionSource();
                EventHandler<LocationChangedEventArgs> taken = (_, _) => stateTaken.TrySetResult();
                _navigationManager.LocationChanged += taken;
                _navigationManager.NavigateToLogin(_navigationManager.Uri, new InteractiveRequestOptions { Interaction = InteractionType.SignIn, ReturnUrl = returnUrl });
                await stateTaken.Task;
                _navigationManager.LocationChanged -= taken;
            }
            _isAwaitingAuthentication = false;
        }
        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        // Only in client render mode do these outcomes redirect to the root.
        if (_renderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
        {
            switch (Action)
            {
                case RemoteAuthenticationActions.LogOutSucceeded:
                {
                    //forcing full browser refresh to intialize logonout process
                    _navigationManager.NavigateTo("/", false, false);
                    break;
                }
                case RemoteAuthenticationActions.LogInFailed:
                {
                    //forcing full browser refresh to intialize logonout process
                    _navigationManager.NavigateTo("/", false, false);
                    break;
                }
            }
        }
        base.OnParametersSet();
    }

    public async Task OnLogInSucceeded(RemoteAuthenticationState state)
    {
        if (LoginTask != null)
        {
            await LoginTask.Task;
            return;
        }
        // Assigned before the first await, so a call that starts after this point waits instead of
        // running the login again.
        LoginTask = new TaskCompletionSource();
        try
        {
        
        //if we are here we need to switch to browser mode since we have logged in
        _bootstrapState.CameFromLogin = true;
        
        var accessToken = await _accessTokenProvider.RequestAccessToken();
        // If no token is available, both the login and the token store are skipped, but the
        // analytics event is still sent.
        if (accessToken.TryGetToken(out var token))
        {
            // PerformLogin is reached only when the injected bootstrapper is the concrete
            // Bootstrapper type.
            if (_bootstrapper is Bootstrapper bootstrapper)
                await bootstrapper.PerformLogin(token.Value);

            _authState.Token.SetItem(token.Value);
        }

        await _googleAnalyticService.CreateEvent(new GAEventLogin("AzureB2C"));

        }
        finally
        {
            // SetResult runs even if an earlier await throws, so callers waiting on LoginTask are
            // released.
            LoginTask.SetResult();
        }
    }

    /// <summary>
    /// Clears both auth items, then deletes the token cookie, so the sign-out does not leave a
    /// stored token behind.
    /// </summary>
    public void OnLogOutSucceeded()
    {
        _authState.Auth.SetItem(null);
        _authState.Token.SetItem(null);

        _cookieStorage.RemoveItem("AuthState.Token");
    }
}
