/*
 * Draws a guest services mode toggle after its child content, but only for a signed-in user who
 * may read orders or baskets. When running with an in-process JS runtime, initialization loads the
 * current mode, subscribes to auth changes and to three real-time notification events, and runs
 * the access check once. Clicking the toggle either enables the mode or disables it, releasing the
 * basket and reloading the cart; both paths then raise GuestServicesChanged for the parent. The
 * notification handlers answer guest disconnects, operator disconnects and operator handovers with
 * a modal, a full page reload, or both, and Dispose detaches the subscriptions.
 */
using Evberel.Components.Client;
using Evberel.Components.Client.Services;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Blazored.SessionStorage;
using Microsoft.JSInterop;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.UserAuthenticationModule.Shared.Models;
using static TraderX.Core.UserAuthenticationModule.Shared.Models.AuthenticationResult;
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using GuestServicesPermission = Evberel.ApplicationModule.Shared.Security.GuestServices.GuestServices;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components;
using Orders = Evberel.ApplicationModule.Shared.Security.GuestServices.Orders;

public class GSRenderer : ComponentBase, IDisposable
{
    /// <summary>
    /// Set only by AuthOnChanged; while false, the render shows just ChildContent and EnableGSMode
    /// does nothing.
    /// </summary>
    private bool _canAccess;
    /// <summary>
    /// True only with an in-process JS runtime; it gates mode loading and all subscriptions, and
    /// Dispose uses it to decide whether to detach the auth handler.
    /// </summary>
    private bool _isClient;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Child content is emitted first and regardless of access, so the toggle only ever adds to
        // it.
        __builder.AddContent(0, ChildContent);

        if (_canAccess)
        {
            // The enable button is chosen when no mode is loaded, the mode is off, or the mode
            // belongs to someone else. For example, with the mode on under UUID "A" and user "B"
            // signed in, the ids differ and the enable button appears. With no auth item, the null
            // user id also differs from any UUID.
            if (_gsMode is null || (_gsMode.Enabled is false) || _gsMode?.UUID != _authState?.Auth?.GetItem()?.UserId)
            {
                __builder.OpenComponent<Evberel.Components.Client.IconButton>(1);
                __builder.AddAttribute(2, "Markup",
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path fill=\"currentColor\" d=\"m22.7 19-9.1-9.1c.9-2.3.4-5-1.5-6.9-2-2-5-2.4-7.4-1.3L9 6 6 9 1.6 4.7C.4 7.1.9 10.1 2.9 12.1c1.9 1.9 4.6 2.4 6.9 1.5l9.1 9.1c.4.4 1 .4 1.4 0l2.3-2.3c.5-.4.5-1.1.1-1.4Z\"/>")
                );
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(3, "OnClick",
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, EnableGSMode))
                );
                __builder.CloseComponent();
                // Returning here keeps exactly one button in the tree; each button has its own
                // sequence numbers (1-3 and 4-6) so the diff treats them as different components.
                return;
            }

            // Reached only when the mode is on and owned by the current user, so this button turns
            // it off.
            __builder.OpenComponent<Evberel.Components.Client.IconButton>(4);
            __builder.AddAttribute(5, "Markup",
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("  <path fill=\"currentColor\" d=\"m22.61 19-9.08-9.09c.93-2.34.47-5.1-1.44-7C9.79.61 6.21.4 3.66 2.26L7.5 6.11 6.08 7.5 2.25 3.69C.39 6.23.6 9.82 2.9 12.11c1.86 1.86 4.57 2.35 6.89 1.48l9.11 9.11c.39.39 1.02.39 1.41 0l2.3-2.3c.39-.4.39-1.01 0-1.4Zm-3 1.59-9.46-9.46c-.61.45-1.29.72-2 .82-1.36.2-2.79-.21-3.830-1.25C3.37 9.76 2.93 8.5 3 7.26l3.09 3.09 4.24-4.24L7.24 3c1.26-.05 2.49.39 3.44 1.33a4.469 4.469 0 0 1 1.24 3.96 4.35 4.35 0 0 1-.88 1.96l9.46 9.45-.89.89Z\"/>")
            );
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(6, "OnClick",
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DisableGSMode))
            );
            __builder.CloseComponent();
        }
    }

    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public EventCallback GuestServicesChanged { get; set; }
    [Inject]
    private GuestServicesService _gsService { get; set; }
    [Inject]
    private IEvberelState _evberelState { get; set; }
    [Inject]
    private CartService _cartService { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private RealTimeNotificationService _notificationService { get; set; }
    [Inject]
    private IEvberelModalService _evberelModalService { get; set; }
    [Inject]
    private IStringLocalizer<GSRenderer> _localizer { get; set; }
    [Inject]
    private ISessionStorageService _sessionStorage { get; set; }
    [Inject]
    private IJSRuntime _jsRuntime { get; set; }
    [Inject]
    private IAuthState _authState { get; set; }
    /// <summary>
    /// Null means no known mode; it is loaded at startup, replaced by EnableGSMode and cleared by
    /// DisableGSMode.
    /// </summary>
    private GuestServicesMode _gsMode { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Without an in-process runtime the whole block is skipped, so no service calls or
        // subscriptions happen on that render.
        _isClient = _jsRuntime is IJSInProcessRuntime;

        if (_isClient)
        {
            _gsMode = await _gsService.GetGuestServiceModeState();
            _authState.Auth.Changed += AuthOnChanged;
            _notificationService.OnClientDisconnectMessageReceived += HandleClientDisconnect;
            _notificationService.OnGSDisconnectMessageReceived += HandleGSDisconnect;
            _notificationService.OnGSOperatorForceDisconnectMessageReceived += HandleOperatorHandover;
            // Called directly so _canAccess is computed at once rather than waiting for the first
            // Changed event.
            AuthOnChanged();
        }

        await base.OnInitializedAsync();
    }

    private async void AuthOnChanged()
    {
        var auth = _authState?.Auth.GetItem();

        // With no auth item, _canAccess keeps its previous value and the mode is left untouched.
        if (auth is null) return;

        _canAccess = auth.HasPermission(Orders.Read) || auth.HasPermission(Baskets.Read);
        // Auth changes come from outside the renderer, so the toggle is redrawn here.
        await InvokeAsync(StateHasChanged);

        // The mode is switched off only when the user lacks all three read permissions. Losing
        // only orders and baskets read hides the toggle but keeps the mode while GuestServices
        // read remains.
        if (_gsMode is not null && _gsMode.Enabled && auth.HasPermission(GuestServicesPermission.Read) is false && auth.HasPermission(Orders.Read) is false && auth.HasPermission(Baskets.Read) is false )
        {
            await DisableGSMode();
        }
    }

    private async Task EnableGSMode()
    {
        if (_canAccess)
        {
            // Guards against enabling twice; the service's returned mode replaces the local state
            // so the next render shows the disable button.
            if (_gsMode is null || _gsMode.Enabled is false)
            {
                _gsMode = await _gsService.EnableGuestServicesMode();
                await GuestServicesChanged.InvokeAsync();
            }
        }
    }

    private async Task DisableGSMode()
    {
        // Order matters: turn the mode off in the service, clear local state, release the basket
        // with no order reference, reload the cart so it reflects the release, then notify the
        // parent.
        await _gsService.DisableGuestServicesMode();
        _gsMode = null;
        await _gsService.ReleaseBasket(orderReference: null);
        await _cartService.GetCart();
        await GuestServicesChanged.InvokeAsync();
    }

    private void HandleGSDisconnect(string message)
    {
        if (_gsMode is not null && _gsMode.Enabled)
        {
            // Only reacts while the mode is on; the second argument forces a full page load of the
            // carts list.
            _navigationManager.NavigateTo("/guestservices/carts", true);
        }
    }

    private async Task HandleClientDisconnect()
    {
        // The modal is awaited before the basket is released and the view moves to basket search.
        await _evberelModalService.Open(new ModalRequest(
            typeof(ActionModal),
            showHeader: true,
            showCloseButton: false,
            new Dictionary<string, object>()
            {
                {"Title", "Disconnected" },
                {"HideCancel", true },
                {"Content", $"The Guest has disconnected" }
            }
        ));

        await _gsService.ReleaseBasket(navigateToBasketSearch: true);
    }

    private async Task HandleOperatorHandover(OperatorSessionHandover sessionHandover)
    {
        // Only the operator named for removal reacts; any other operator receiving the message
        // ignores it.
        if (sessionHandover.OperatorIdToRemove == _authState?.Auth?.GetItem()?.UserId)
        {
            var cart = await _cartService.GetCart();
            // The order reference comes from the freshly loaded cart and is null when no cart is
            // returned.
            await _gsService.LeaveSession(cart?.BasketInfo.OrderReference);

            var modalResult = await _evberelModalService.Open(new ModalRequest(
                typeof(ActionModal),
                showHeader: true,
                showCloseButton: false,
                new Dictionary<string, object>()
                {
                    {"Title", "Disconnected" },
                    {"HideCancel", true },
                    {"Content", $"{_localizer["{0} has taken over.", !string.IsNullOrEmpty(sessionHandover.OperatorName) ? sessionHandover.OperatorName : _localizer["An operator"]]}" }
                }
            ));

            // The order reference is removed and the app reloaded at the root only if the modal
            // was not cancelled; the modal's cancel button is hidden.
            if (!modalResult.Cancelled)
            {
                await _gsService.RemoveOrderRef();
                _navigationManager.NavigateTo("/", true);
            }
        }
    }

    public void Dispose()
    {
        if (_isClient)
        {
            _authState.Auth.Changed -= AuthOnChanged;
        }

        // These three handlers are detached whatever the value of _isClient, unlike the auth
        // handler above.
        _notificationService.OnClientDisconnectMessageReceived -= HandleClientDisconnect;
        _notificationService.OnGSDisconnectMessageReceived -= HandleGSDisconnect;
        _notificationService.OnGSOperatorForceDisconnectMessageReceived -= HandleOperatorHandover;
    }
}
