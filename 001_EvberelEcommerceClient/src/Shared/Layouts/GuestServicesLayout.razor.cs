/*
 * Razor layout, built in code, that wraps page content for guest services: a header area with a
 * warning banner and a main area rendered through AuthorizeView. The banner shows only when a
 * guest services mode read from local storage is enabled and its UUID matches the signed-in user's
 * id; its button removes that stored mode and navigates home. Initialization in client render mode
 * loads the mode, subscribes to the guest-disconnect notification and force-closes any basket
 * slide-out. Disposal removes the subscription.
 */
using Blazored.LocalStorage;
using Evberel.Components.Client;
using Evberel.Components.Client.Services;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Authentication.WebAssembly.Msal.Models;
using Microsoft.Extensions.Localization;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Security.Claims;
using TraderX.Core.Essentials.Client;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    public class GuestServicesLayout : LayoutComponentBase, IAsyncDisposable
    {
        [Inject] private IEvberelSlideOutService _slideOutService { get; set; }
        [Inject] private IEvberelModalService _evberelModalService { get; set; }
        [Inject] private RealTimeNotificationService _notificationService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedLocalization> _sharedLocalizer { get; set; }
        [Inject] private IRenderMode _renderMode { get; set; }
        [Inject] private ILocalStorageService _localStorageService { get; set; }
        [Inject] private IAuthState _authState { get; set; }

        /// <summary>
        /// Stays null until loaded in client render mode, and while null no banner is rendered.
        /// </summary>
        private GuestServicesMode? _guestServicesMode;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed constants so the renderer can match frames across
            // renders; keep them unique and unchanged when editing the tree.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column min-vh-100 background");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column guest-services-layout-header-content");
            if (_guestServicesMode != null && _guestServicesMode.Enabled)
            {
                // If any link in the auth chain is null, the left side is null, so the match holds
                // only when UUID is null as well.
                if (_authState?.Auth?.GetItem()?.UserId == _guestServicesMode.UUID)
                {
                    builder.OpenComponent<Banner>(4);
                    builder.AddAttribute(5, "Variant", BannerVariant.Warning);
                    builder.AddAttribute(6, "Class", "py-1");
                    builder.AddAttribute(7, "ChildContent", (RenderFragment)(contentBuilder =>
                        contentBuilder.AddContent(8, (string)_sharedLocalizer["Guest Services Mode"])));
                    builder.AddAttribute(9, "BannerActions", (RenderFragment)(actionsBuilder =>
                    {
                        actionsBuilder.OpenComponent<Button>(10);
                        actionsBuilder.AddAttribute(11, "Size", ButtonSize.Small);
                        // Passing this as the receiver makes the layout re-render after the exit
                        // handler completes.
                        actionsBuilder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExitGuestServices));
                        actionsBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(buttonBuilder =>
                            buttonBuilder.AddContent(14, (string)_sharedLocalizer["Exit Guest Services"])));
                        actionsBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
            builder.OpenComponent<GuestServicesHeader>(15);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "flex-grow-1 d-flex flex-column mt-4");
            builder.OpenComponent<AuthorizeView>(18);
            // The auth state argument is ignored and Body is rendered as is; no NotAuthorized
            // fragment is supplied, so this layout adds nothing for that case.
            builder.AddAttribute(19, "Authorized", (RenderFragment<AuthenticationState>)(auth => authorizedBuilder =>
                authorizedBuilder.AddContent(20, Body)));
            builder.AddAttribute(21, "Authorizing", (RenderFragment)(authorizingBuilder =>
                authorizingBuilder.AddMarkupContent(22, "Please wait.")));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Local storage needs the browser, so other render modes skip this block and the
            // banner can appear only once the client render has run.
            if (_renderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
            {
                _notificationService.OnClientDisconnectMessageReceived += HandleClientDisconnect;
                // A missing key yields null, which keeps the banner hidden.
                _guestServicesMode = await _localStorageService.GetItemAsync<GuestServicesMode>("GuestServicesMode");

                // The predicate limits the forced close to slide-outs hosting BasketSlideout;
                // other open slide-outs stay open.
                _slideOutService.ForceClose(new SlideOutCloseRequest(request => request.Component == typeof(BasketSlideout)));
            }

            await base.OnInitializedAsync();
        }

        public async Task ExitGuestServices()
        {
            await _localStorageService.RemoveItemAsync("GuestServicesMode");
            // Passing false keeps this an in-app navigation rather than a full page reload.
            _navigationManager.NavigateTo("/", false);
        }

        private async Task HandleClientDisconnect()
        {
            // The dictionary keys are passed to ActionModal as parameters by name, so they must
            // match its parameter names.
            await _evberelModalService.Open(new ModalRequest(typeof(ActionModal), true, false,
                                new Dictionary<string, object?>
                                {
                                    { "Title", "Disconnected" },
                                    { "HideCancel", true },
                                    { "Content", "The Guest has disconnected" }
                                }));
        }


        /// <summary>
        /// Runs in every render mode; removing a handler that was never added leaves the event
        /// unchanged, so the server-side case needs no check.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _notificationService.OnClientDisconnectMessageReceived -= HandleClientDisconnect;
        }
    }
}
