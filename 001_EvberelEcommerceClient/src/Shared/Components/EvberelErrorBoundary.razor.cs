/*
 * Wraps child content and, once an exception reaches it, replaces that content with a
 * full-viewport error page. The page has an optional background image, a message, a "Please try
 * again" line, a Return to Store button and, when the error happened somewhere other than the home
 * URL, a Go Back button. OnInitializedAsync loads the image and home URL from bootstrap info.
 * OnErrorAsync records the first exception, picks a session-timeout or generic message and
 * captures the current URL. BuildRenderTree switches on those fields. Both buttons do a full
 * browser navigation through JS interop rather than in-app routing.
 */
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.JSInterop;
using Evberel.Ecommerce.Client.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components;
public class EvberelErrorBoundary : ErrorBoundary
{
    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = default!;
    [Inject]
    private NavigationManager _navigationManager { get; set; } = default!;
    [Inject]
    private BootstrapService _bootstrapService { get; set; } = default!;
    [Inject]
    private IStringLocalizer<EvberelErrorBoundary> _localizer { get; set; } = default!;

    /// <summary>
    /// A null or empty value leaves out the background img element entirely.
    /// </summary>
    private string? _errorImageSource;
    private string? _errorMessage;
    /// <summary>
    /// Comes from bootstrap HostUrl, or NavigationManager.BaseUri when bootstrap info is missing.
    /// It is the target of Return to Store and is compared against _currentUrl.
    /// </summary>
    private string? _homeUrl;
    /// <summary>
    /// The browser URL at the time of the most recent error. It is the target of Go Back.
    /// </summary>
    private string? _currentUrl;
    /// <summary>
    /// Holds only the first exception caught. A non-null value switches rendering to the error
    /// page, and the timeout check reads this value.
    /// </summary>
    private Exception? _initialException;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Until an exception has been recorded, the boundary renders its child content unchanged.
        if (_initialException == null)
        {
            __builder.AddContent(0, ChildContent);
        }
        else
        {
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "position-relative vh-100 vw-100");
            if (!(string.IsNullOrEmpty(_errorImageSource)))
            {
                __builder.OpenElement(3, "img");
                __builder.AddAttribute(4, "class", "position-absolute h-100 w-100");
                __builder.AddAttribute(5, "style", "object-fit:cover;");
                __builder.AddAttribute(6, "src", _errorImageSource);
                __builder.AddAttribute(7, "loading", "lazy");
                __builder.CloseElement();
            }
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "position-absolute container h-100 w-100 p-3 p-sm-5");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "flex-column d-flex mt-4 justify-content-center");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "px-4 py-4 bg-evberel-grey optional-extras-container mb-5");
            __builder.OpenComponent<Evberel.Components.Client.Text>(14);
            __builder.AddAttribute(15, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Evberel.Components.Client.Typography.H6));
            __builder.AddAttribute(16, "Class", "overflow-hidden");
            __builder.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(18, _errorMessage);
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(19, "\r\n                    ");
            __builder.OpenComponent<Evberel.Components.Client.Text>(20);
            __builder.AddAttribute(21, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Evberel.Components.Client.Typography.Body2));
            __builder.AddAttribute(22, "Class", "overflow-hidden");
            __builder.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(24, _localizer["Please try again"]);
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(25, "\r\n                ");
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "mb-3");
            __builder.OpenComponent<Evberel.Components.Client.Button>(28);
            __builder.AddAttribute(29, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Variant>(Evberel.Components.Client.Variant.Primary));
            // The null-forgiving operator relies on OnInitializedAsync having set _homeUrl, which
            // always falls back to BaseUri.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(30, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<Task>(
() => Load(_homeUrl!)
))));
            __builder.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(32, _localizer["Return to Store"]);
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            if (_currentUrl != _homeUrl)
            {
                __builder.OpenElement(33, "div");
                __builder.AddAttribute(34, "class", "mb-3");
                __builder.OpenComponent<Evberel.Components.Client.Button>(35);
                __builder.AddAttribute(36, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Variant>(Evberel.Components.Client.Variant.Text));
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(37, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<Task>(
() => Load(_currentUrl!)
))));
                __builder.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(39, _localizer["Go Back"]);
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        //If we got to this page, attempt to load bootstrap info, if it's null don't bother, there has been errors.
        var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        // When bootstrap info is null, the image source stays null, so no image renders, and the
        // home URL falls back to the app's base URI.
        _errorImageSource = bootstrapInfo?.Settings.ErrorImageSource;
        _homeUrl = bootstrapInfo?.Settings.HostUrl ?? _navigationManager.BaseUri;
    }

    protected override async Task OnErrorAsync(Exception exception)
    {
        //Only capture the initial exception, then it can attempt to re-render itself without clearing the message
        if (_initialException == null)
        {
            _initialException = exception;
        }

        // The check looks at the first recorded exception, not the one just passed in, so later
        // errors keep the message type chosen by the first.
        if (SessionHasTimedOut())
        {
            _errorMessage = _localizer["Your session has timed-out"];
        }
        else
        {
            _errorMessage = _localizer["Sorry, an unexpected problem has occurred"];
        }

        // This runs on every error, so Go Back points at wherever the latest failure happened.
        _currentUrl = _navigationManager.Uri;

        // The base boundary receives the first exception rather than the current one, which keeps
        // its error state tied to the original failure.
        await base.OnErrorAsync(_initialException);
    }

    /// <summary>
    /// Treats three cases as a timed-out session: a HostException with status 401, an unavailable
    /// access token, and a navigation whose location starts with the login route. Any other
    /// exception, or none, returns false.
    /// </summary>
    private bool SessionHasTimedOut()
    {
        if (_initialException is HostException hostException && hostException.StatusCode == HttpStatusCode.Unauthorized)
        {
            return true;
        }

        if (_initialException is AccessTokenNotAvailableException)
        {
            return true;
        }

        if (_initialException is NavigationException navigationException && navigationException.Location.StartsWith(PageRoutes.AuthenticationLogin))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// window.location.assign performs a full page load. That reloads the app and discards
    /// in-memory state, including this boundary's recorded exception.
    /// </summary>
    private async Task Load(string url)
    {
        await _jsRuntime.InvokeVoidAsync("window.location.assign", url);
    }
}
