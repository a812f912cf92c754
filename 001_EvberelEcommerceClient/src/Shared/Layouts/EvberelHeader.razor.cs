/*
 * Renders the storefront header: logo, content-managed navigation links, sign-in or profile
 * controls, a basket button with an item-count badge, and a guest-services banner for a user
 * working in guest-services mode. OnInitializedAsync loads bootstrap settings into fields that the
 * render tree and Logout read. Only in client render mode does it subscribe to profile, basket and
 * location events and read the guest-services mode and basket-editing state; DisposeAsync removes
 * those subscriptions and releases the JavaScript module that OnAfterRenderAsync imports on the
 * first render. The banner appears only after _guestServicesMode has been set, either during
 * client-mode initialization or through GuestServicesModeUpdated.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.Client.Pages.GuestServices.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;

#nullable enable
namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    /// <summary>
    /// Header component that implements IAsyncDisposable so its event subscriptions and the
    /// imported JavaScript module are released when it is removed from the page.
    /// </summary>
    public class EvberelHeader : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Count shown in the basket badge. Only UpdateBasketTotalItems sets it, and it keeps its
        /// previous value when the basket state is null; at zero the badge is not drawn.
        /// </summary>
        private int _itemCount;
        /// <summary>
        /// Profile of the signed-in user, loaded by GetUserProfilePicture at startup and reloaded
        /// by OnProfileChange.
        /// </summary>
        private SimpleGuestProfile user;
        /// <summary>
        /// Element passed to the JavaScript removeClassFromElement call on every navigation.
        /// </summary>
        private ElementReference _elementRef;
        /// <summary>
        /// Set from bootstrap info in OnInitializedAsync; Logout reads CampaignId from it, so
        /// Logout depends on initialization having finished.
        /// </summary>
        private ApplicationConfiguration _applicationConfiguration;
        /// <summary>
        /// Set from bootstrap info in OnInitializedAsync; Logout reads SignUpSignInPolicyId from
        /// it.
        /// </summary>
        private AzureADB2CConfiguration _b2cConfig;
        /// <summary>
        /// Label for the claim-profile link and the claim-profile button that anonymous visitors
        /// see.
        /// </summary>
        private string _claimProfileAlias;
        /// <summary>
        /// JavaScript module reference imported on the first render and disposed in DisposeAsync;
        /// it stays null until that first render completes.
        /// </summary>
        private IJSInProcessObjectReference _handler;
        /// <summary>
        /// Guest-services mode state. While it is null or not enabled, the banner is hidden and
        /// Navigation gets IsBannerOpen false.
        /// </summary>
        private GuestServicesMode _guestServicesMode;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The banner is drawn only when the mode is enabled and the signed-in user's id equals
            // the mode's UUID. Because this is a plain string comparison, two null values also
            // count as a match.
            if (_guestServicesMode != null && _guestServicesMode.Enabled)
            {
                string? userId = _authState?.Auth?.GetItem()?.UserId;
                string? uuid = _guestServicesMode.UUID;

                if (userId == uuid)
                {
                    __builder.OpenComponent<global::Evberel.Components.Client.Banner>(0);
                    __builder.AddAttribute(1, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.BannerVariant>(Evberel.Components.Client.BannerVariant.Secondary));
                    __builder.AddAttribute(2, "Class", "py-1 sticky-top");
                    __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        // Picks the localized format by whether a basket is being edited; when one
                        // is, _assistingGuestLabel fills {0}. For example, guest name "Guest" and
                        // order reference "1001" give "Guest Services Mode - Assisting Guest -
                        // 1001".
                        __builder2.AddContent(4, _sharedLocalizer[(string.IsNullOrEmpty(_gsService.EditingBasketId) ? "Guest Services Mode" : "Guest Services Mode - Assisting {0}"), (object)_assistingGuestLabel]);
                    }));
                    __builder.AddAttribute(5, "BannerActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        // The Release Cart action is offered only while the service reports an
                        // edited basket id; clicking it calls ReleaseBasket.
                        if (!string.IsNullOrEmpty(_gsService?.EditingBasketId))
                        {
                            __builder2.OpenComponent<global::Evberel.Components.Client.Button>(6);
                            __builder2.AddAttribute(7, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonSize>(Evberel.Components.Client.ButtonSize.Small));
                            __builder2.AddAttribute(8, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Variant>(Evberel.Components.Client.Variant.Outlined));
                            __builder2.AddAttribute(9, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ReleaseBasket)));
                            __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                            {
                                __builder3.AddContent(11, _localizer["Release Cart"]);
                            }));
                            __builder2.CloseComponent();
                        }

                        // Banner invokes this fragment when it renders its actions, so the mode
                        // and the user/UUID match are read again at that moment rather than reused
                        // from the outer check.
                        if (_guestServicesMode != null && _guestServicesMode.Enabled)
                        {
                            string? userId = _authState?.Auth?.GetItem()?.UserId;
                            string? uuid = _guestServicesMode.UUID;

                            if (userId == uuid) {
                                // The Guest Services link replaces Release Cart when no basket is
                                // being edited, so exactly one of the two actions shows.
                                if (string.IsNullOrEmpty(_gsService?.EditingBasketId))
                                {
                                    __builder2.OpenComponent<global::Evberel.Components.Client.Button>(12);
                                         __builder2.AddAttribute(13, "CssClass", "text-nowrap");
                                         __builder2.AddAttribute(14, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonSize>(Evberel.Components.Client.ButtonSize.Small));
                                         __builder2.AddAttribute(15, "DisableContentMargin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                         // Links to the first area the user may view: orders if
                                         // Orders.View is granted, otherwise carts if Baskets.View
                                         // is granted, otherwise the site root.
                                         __builder2.AddAttribute(16, "Href", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_authState.Auth.GetItem().HasPermission(Orders.View)
                                             ? "/guestservices/orders"
                                             : _authState.Auth.GetItem().HasPermission(Baskets.View)
                                                 ? "/guestservices/carts"
                                                 : "/"));
                                         __builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                     {
                                         __builder3.AddContent(18, _localizer["Guest Services"]);
                                     }));
                                       __builder2.CloseComponent();
                                }
                            }
                        }
                    }));
                    __builder.CloseComponent();
                }
            }

            __builder.AddMarkupContent(19, "<div class=\"navigation-checker\" b-24fqfym3zq></div>\r\n");
            __builder.OpenComponent<global::Evberel.Components.Client.Navigation>(20);
            __builder.AddAttribute(21, "Fixed", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Fixed));
            __builder.AddAttribute(22, "AdditionalClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(AdditionalClass));
            __builder.AddAttribute(23, "EnableTransparentNav", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(EnableTransparentNav));
            // IsBannerOpen follows only the enabled flag. It does not depend on the user/UUID
            // match that decides whether the banner is actually drawn above.
            __builder.AddAttribute(24, "IsBannerOpen", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_guestServicesMode != null && _guestServicesMode.Enabled));
            __builder.AddAttribute(25, "LogoContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(26);
                __builder2.AddAttribute(27, "href", "/");
                __builder2.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // Uses the logo from bootstrap settings when it is neither null nor empty;
                    // otherwise it falls back to the bundled default image below.
                    if (
                            _bootstrapState?.Bootstrap?.GetItem()?.Settings?.LogoImageSource != null &&
                            _bootstrapState?.Bootstrap?.GetItem()?.Settings?.LogoImageSource != ""
                        )
                    {
                        __builder3.OpenElement(29, "img");
                        __builder3.AddAttribute(30, "src", _bootstrapState.Bootstrap.GetItem().Settings.LogoImageSource);
                        __builder3.AddAttribute(31, "alt", "Brand Logo");
                        __builder3.AddAttribute(32, "height", "26");
                        // Adds the logo-invert class only when LogoImageInvert is exactly true; a
                        // false or null value leaves the class empty.
                        __builder3.AddAttribute(33, "class", _bootstrapState.Bootstrap.GetItem().Settings.LogoImageInvert == true ? "logo-invert" : "");
                        __builder3.AddAttribute(34, "b-24fqfym3zq");
                        __builder3.CloseElement();
                    }
                    else
                    {
                        __builder3.AddMarkupContent(35, "<img src=\"/images/evberel-logo.png\" height=\"26\" alt=\"Brand Logo\" b-24fqfym3zq>");
                    }
                }));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(36, "NavigationLinkContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(37, "div");
                __builder2.AddAttribute(38, "class", "header__navlinks ps-4 w-100 d-flex gap-4");
                __builder2.AddAttribute(39, "b-24fqfym3zq");
                // Content-managed navigation slot. MenuContent further down renders the same
                // scope, so links edited in content appear both in the bar and in the menu.
                __builder2.OpenComponent<global::TraderX.Core.ContentManagement.Shared.Components.Content.ContentSlot>(40);
                __builder2.AddAttribute(41, "Scope", "Evberel.Ecommerce.Client.Shared.TUICs.TUICNavigation, Evberel.Ecommerce.Client");
                __builder2.AddAttribute(42, "Native", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddAttribute(43, "DataSource", "");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(44, "\r\n            \r\n            ");
                // Only a NotAuthorized fragment is given here, so signed-in users see no extra
                // link in this spot. Anonymous visitors get a link to /claimprofile labelled with
                // the bootstrap alias.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(45);
                __builder2.AddAttribute(46, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(47);
                    __builder3.AddAttribute(48, "href", "/claimprofile");
                    __builder3.AddAttribute(49, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<global::Evberel.Components.Client.Text>(50);
                        __builder4.AddAttribute(51, "DisableMargin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.AddAttribute(52, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(Evberel.Components.Client.Typography.Paragraph));
                        __builder4.AddAttribute(53, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.AddContent(54, _claimProfileAlias);
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.AddAttribute(55, "NavigationContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(56, "div");
                __builder2.AddAttribute(57, "class", "d-flex flex-row align-items-center justify-content-end");
                __builder2.AddAttribute(58, "b-24fqfym3zq");
                __builder2.AddMarkupContent(59, "<div class=\"d-md-none w-100\" b-24fqfym3zq></div>\r\n            ");
                __builder2.OpenElement(60, "div");
                __builder2.AddAttribute(61, "class", "d-flex flex-row align-content-center align-items-center gap-3");
                __builder2.AddAttribute(62, "b-24fqfym3zq");
                // Anonymous visitors get an icon button that sends them to login with
                // /account/profile as the return route. While authorization is still resolving
                // nothing is shown, and signed-in users get the guest-services renderer followed
                // by a profile link.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(63);
                __builder2.AddAttribute(64, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<global::Evberel.Components.Client.IconButton>(65);
                    __builder3.AddAttribute(66, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RedirectToLogin("/account/profile"))));
                    __builder3.AddAttribute(67, "Markup", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path fill=\"currentColor\" d=\"M12.5 12a4.25 4.25 0 1 0 0-8.5 4.25 4.25 0 0 0 0 8.5Zm-7 8.5a7 7 0 1 1 14 0h-14Z\"/>"));
                    __builder3.CloseComponent();
                }));
                __builder2.AddAttribute(68, "Authorizing", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                }));
                __builder2.AddAttribute(69, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<global::Evberel.Ecommerce.Client.Pages.GuestServices.Components.GSRenderer>(70);
                    // When GSRenderer reports a change, GuestServicesModeUpdated reloads the mode
                    // state; the EventCallback then re-renders this header so the banner follows.
                    __builder3.AddAttribute(71, "GuestServicesChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, GuestServicesModeUpdated)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(72, "\r\n\r\n                        ");
                    __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(73);
                    __builder3.AddAttribute(74, "href", "/account/profile");
                    __builder3.AddAttribute(75, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<global::Evberel.Components.Client.Icon>(76);
                        __builder4.AddAttribute(77, "Markup", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path fill=\"currentColor\" d=\"M12.5 12a4.25 4.25 0 1 0 0-8.5 4.25 4.25 0 0 0 0 8.5Zm-7 8.5a7 7 0 1 1 14 0h-14Z\"/>"));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                // The basket button is left out on checkout pages, where Checkout is set to true.
                if (!Checkout)
                {
                    __builder2.OpenElement(78, "button");
                    __builder2.AddAttribute(79, "class", "nav-link d-flex align-items-center pe-2 bg-transparent border-0");
                    __builder2.AddAttribute(80, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenSideBasket));
                    __builder2.AddAttribute(81, "b-24fqfym3zq");
                    // Shows a placeholder pill while the basket state is initializing and the icon
                    // with its badge once it has loaded. SuppressReloadingState is passed so
                    // reloads of the basket state do not bring the placeholder back.
                    __builder2.OpenComponent<global::TraderX.Core.Essentials.Client.Components.ActivityStatusView>(82);
                    __builder2.AddAttribute(83, "Monitor", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TraderX.Core.Shared.Client.StateManagement.IStateMonitor>(_evberelState.Basket));
                    __builder2.AddAttribute(84, "SuppressReloadingState", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.AddAttribute(85, "Initializing", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddMarkupContent(86, "<div class=\"basket d-flex flex-column placeholder-glow\" b-24fqfym3zq><span class=\"placeholder rounded-pill text-white\" style=\"width: 50px;\" b-24fqfym3zq></span></div>");
                    }));
                    __builder2.AddAttribute(87, "Loaded", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenElement(88, "div");
                        __builder3.AddAttribute(89, "class", "justify-content-center align-items-center position-relative");
                        __builder3.AddAttribute(90, "b-24fqfym3zq");
                        __builder3.OpenComponent<global::Evberel.Components.Client.Icon>(91);
                        __builder3.AddAttribute(92, "Markup", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.3\" d=\"M4.143 4.193H23l-2.357 10.376H6.5m14.143 3.193H7.286L3.357 1H1m18.5 22c.828 0 1.5-.703 1.5-1.571s-.672-1.572-1.5-1.572-1.5.704-1.5 1.572c0 .868.672 1.571 1.5 1.571Zm-11 0c.828 0 1.5-.703 1.5-1.571s-.672-1.572-1.5-1.572S7 20.561 7 21.43c0 .867.672 1.57 1.5 1.57Z\"/>"));
                        __builder3.CloseComponent();
                        // The badge shows only for a positive count, so an empty basket shows just
                        // the icon.
                        if (_itemCount > 0)
                        {
                            __builder3.OpenElement(93, "div");
                            __builder3.AddAttribute(94, "class", "badge start-75 top-0 position-absolute cart-total-background");
                            __builder3.AddAttribute(95, "b-24fqfym3zq");
                            __builder3.AddContent(96, _itemCount);
                            __builder3.CloseElement();
                        }

                        __builder3.CloseElement();
                    }));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }

                __builder2.OpenElement(97, "div");
                __builder2.AddAttribute(98, "class", "ms-2");
                __builder2.AddAttribute(99, "b-24fqfym3zq");
                // Content-managed weather slot placed at the end of the right-hand navigation
                // group.
                __builder2.OpenComponent<global::TraderX.Core.ContentManagement.Shared.Components.Content.ContentSlot>(100);
                __builder2.AddAttribute(101, "Scope", "Evberel.Ecommerce.Client.Shared.TUICs.NavigationWeather, Evberel.Ecommerce.Client");
                __builder2.AddAttribute(102, "Native", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddAttribute(103, "DataSource", "");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            __builder.AddAttribute(104, "MenuContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<global::TraderX.Core.ContentManagement.Shared.Components.Content.ContentSlot>(105);
                __builder2.AddAttribute(106, "Scope", "Evberel.Ecommerce.Client.Shared.TUICs.TUICNavigation, Evberel.Ecommerce.Client");
                __builder2.AddAttribute(107, "Native", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddAttribute(108, "DataSource", "");
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(109, "MenuBottomContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // Bottom of the menu: anonymous visitors get claim-profile and sign-in buttons,
                // signed-in users get a sign-out button, and nothing is drawn while authorization
                // is resolving.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(110);
                __builder2.AddAttribute(111, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                    __builder3.OpenElement(112, "div");
                    __builder3.AddAttribute(113, "class", "d-flex flex-column gap-4");
                    __builder3.AddAttribute(114, "b-24fqfym3zq");
                    __builder3.OpenComponent<global::Evberel.Components.Client.Button>(115);
                    __builder3.AddAttribute(116, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, NavigateToClaimProfile)));
                    __builder3.AddAttribute(117, "CssClass", "w-100");
                    __builder3.AddAttribute(118, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonSize>(Evberel.Components.Client.ButtonSize.Normal));
                    __builder3.AddAttribute(119, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonType>(Evberel.Components.Client.ButtonType.Primary));
                    __builder3.AddAttribute(120, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(121, _claimProfileAlias);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(122, "\r\n                    ");
                    __builder3.OpenComponent<global::Evberel.Components.Client.Button>(123);
                    // Called without a route, so RedirectToLogin returns the user to the page they
                    // are on now.
                    __builder3.AddAttribute(124, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RedirectToLogin())));
                    __builder3.AddAttribute(125, "CssClass", "w-100");
                    __builder3.AddAttribute(126, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonSize>(Evberel.Components.Client.ButtonSize.Normal));
                    __builder3.AddAttribute(127, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonType>(Evberel.Components.Client.ButtonType.Primary));
                    __builder3.AddAttribute(128, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(129, _localizer["Sign In / Sign Up"]);
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }));
                __builder2.AddAttribute(130, "Authorizing", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                }));
                __builder2.AddAttribute(131, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                    __builder3.OpenElement(132, "div");
                    __builder3.AddAttribute(133, "class", "d-flex w-100");
                    __builder3.AddAttribute(134, "b-24fqfym3zq");
                    __builder3.OpenComponent<global::Evberel.Components.Client.Button>(135);
                    // Sign Out runs Logout, which clears the guest-services mode before signing
                    // out.
                    __builder3.AddAttribute(136, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Logout)));
                    __builder3.AddAttribute(137, "CssClass", "w-100");
                    __builder3.AddAttribute(138, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonSize>(Evberel.Components.Client.ButtonSize.Normal));
                    __builder3.AddAttribute(139, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonType>(Evberel.Components.Client.ButtonType.Primary));
                    __builder3.AddAttribute(140, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(141, _localizer["Sign Out"]);
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        [CascadingParameter] public AccountLayout Layout { get; set; }
        /// <summary>
        /// Awaited once in OnInitializedAsync to decide whether the user profile should be loaded.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState>? ExistingCascadedAuthenticationState { get; set; }

        /// <summary>
        /// Passed through to Navigation as its Fixed setting.
        /// </summary>
        [Parameter] public bool Fixed { get; set; } = false;
        [Parameter] public string AdditionalClass { get; set; } = "";
        [Parameter] public bool EnableTransparentNav { get; set; } = false;
        /// <summary>
        /// When true, the basket button is not rendered.
        /// </summary>
        [Parameter] public bool Checkout { get; set; } = false;
        /// <summary>
        /// Text shown after "Assisting" in the banner: the guest name and the basket order
        /// reference joined by " - ", or the order reference alone when there is no name.
        /// </summary>
        private string _assistingGuestLabel { get; set; }

        [Inject] private GuestServicesService _gsService { get; set; }
        [Inject] private IEvberelBannerService _bannerService { get; set; }

        [Inject] private CookieStorageService _cookieService { get; set; }
        [Inject] private ILocalStorageService _localStorageService { get; set; }
        [Inject] private ISessionStorageService _sessionStorage { get; set; }
        [Inject] private ILoginHelperService _loginHelperService { get; set; }
        [Inject] private IEvberelSlideOutService _slideOutService { get; set; }
        [Inject] private IBootstrapState _bootstrapState { get; set; }
        [Inject] private BootstrapService _bootstrapService { get; set; }
        [Inject] private IAuthorizationService _authorizationService { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private IRenderMode _renderMode { get; set; }
        [Inject] IStringLocalizer<SharedLocalization> _sharedLocalizer { get; set; }
        [Inject] IStringLocalizer<EvberelHeader> _localizer { get; set; }
        [Inject] private UserService _userService { get; set; }
        [Inject] private IEvberelState _evberelState { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        
        /// <summary>
        /// Performs the final sign-out step in Logout.
        /// </summary>
        [Inject] private TraderX.Core.IdentityModule.Client.IAuthenticationProvider _traderAuthenticationProvider { get; set; }

        /// <summary>
        /// Provides the current user's id for the banner check and the permissions that choose the
        /// Guest Services link target.
        /// </summary>
        [Inject] private TraderX.Core.Shared.Client.StateManagement.IAuthState _authState { get; set; }

        private string _logoImageSource = "";

        public EvberelHeader()
        {

        }

        /// <summary>
        /// Wraps the bootstrap load and the profile load so their progress is tracked as activity
        /// of this header.
        /// </summary>
        public ActivityMonitor _headerActivityMonitor = new();

        /// <summary>
        /// Loads bootstrap settings first, then does client-only setup, then loads the profile if
        /// the user is authenticated. Each later step reads state that an earlier one filled.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Bootstrap info is fetched lazily through the service wrapper. Its settings are read
            // directly afterwards, with no null checks.
            BootstrapInfo info = await _headerActivityMonitor.RunTask(_bootstrapService.BootstrapInfoWrapper.LazyGet());
            _applicationConfiguration = info.ApplicationConfiguration;
            _b2cConfig = info.AzureADB2CConfiguration;
            _claimProfileAlias = info.Settings.ClaimProfileAlias;
            _logoImageSource = info.Settings.LogoImageSource;

            // Event subscriptions and guest-services reads happen only in client render mode. In
            // any other mode _guestServicesMode stays null, so no banner is drawn.
            if (_renderMode.RenderMode == TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
            {
                _userService.ProfileChanged += OnProfileChange;
                _evberelState.Basket.Changed += UpdateBasketTotalItems;
                _navigationManager.LocationChanged += OnLocationChanged;

                _guestServicesMode = await _gsService.GetGuestServiceModeState();
                // The returned value is not kept; the render tree reads _gsService.EditingBasketId
                // directly instead.
                await _gsService.GetBasketEditingState();

                // The banner label is built only when an authenticated profile is present. For
                // example, a name "Guest" with order reference "1001" yields "Guest - 1001", and
                // an empty name yields just "1001".
                if (_evberelState?.AuthenticatedUserProfile is { })
                {
                    var name = await _gsService.GetGuestName();
                    this._assistingGuestLabel = !string.IsNullOrEmpty(name) ? name + " - " + GetEvberelBasketStateLabel() : GetEvberelBasketStateLabel();
                }

                var uri = _navigationManager.Uri;

                if (!string.IsNullOrEmpty(uri) && uri.Contains("/?cart=true"))
                {
                    await _slideOutService.OpenAsync(new SlideOutRequest(typeof(BasketSlideout)));
                }
            }

            var authState = await ExistingCascadedAuthenticationState;

            // The profile is loaded only for an authenticated identity; a missing state, user or
            // identity counts as not authenticated.
            if (authState?.User?.Identity?.IsAuthenticated == true)
            {
                await _headerActivityMonitor.RunTask(GetUserProfilePicture());
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Returns the current basket's order reference, or null when no basket state is loaded.
        /// </summary>
        private string? GetEvberelBasketStateLabel()
        {
            return _evberelState.Basket.GetItem()?.OrderReference;
        }

        /// <summary>
        /// The JavaScript work runs after the first render because it needs the rendered page.
        /// Later renders skip it, so the module is imported once per component instance.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _handler = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", "./Shared/Layouts/EvberelHeader.razor.js");
                await _handler.InvokeVoidAsync("attachHeader");
                // Also runs here because in non-client modes the Basket.Changed subscription was
                // never made. It triggers a re-render so the badge reflects the basket as soon as
                // the page is interactive.
                UpdateBasketTotalItems();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task RedirectToLogin(string? redirectRoute = null)
        {
            if (string.IsNullOrWhiteSpace(redirectRoute)) {
                var currentPage = _navigationManager.ToBaseRelativePath(_navigationManager.Uri).ToLower();
                redirectRoute = "/" + currentPage;
            }

            // Hands the chosen return route to the login helper. Nothing is awaited in this
            // method.
            _loginHelperService.RedirectToLogin(redirectRoute);
        }

        private void NavigateToClaimProfile()
        {
            _navigationManager.NavigateToClaimProfile();
        }

        /// <summary>
        /// Called from Basket.Changed and after the first render. It always calls StateHasChanged,
        /// even when the basket state is null and the count is left unchanged.
        /// </summary>
        private void UpdateBasketTotalItems()
        {
            BasketInfo? state = _evberelState.Basket.GetItem();

            if (state is not null)
            {
                _itemCount = state.TotalItems;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Stores the profile in user. It runs during initialization through the activity monitor.
        /// </summary>
        private async Task GetUserProfilePicture()
        {
            user = await _userService.UserProfile.LazyGet();
        }

        /// <summary>
        /// Removes the stored GuestServicesMode entry and clears the field first, so the banner is
        /// gone before the MSAL reconfiguration and the provider logout run.
        /// </summary>
        public async Task Logout()
        {
            await _localStorageService.RemoveItemAsync("GuestServicesMode");
            _guestServicesMode = null;
            // Reconfigures MSAL with the campaign id as an extra query parameter and the
            // sign-up/sign-in policy. Both values come from bootstrap info loaded during
            // initialization.
            await _jsRuntime.InvokeVoidAsync("AuthenticationService.setupMsal", new { extraQueryParameters = new Dictionary<string, string> { { "campaignID", _applicationConfiguration.CampaignId } }, policyId = _b2cConfig.SignUpSignInPolicyId });
            await _traderAuthenticationProvider.Logout();
        }

        /// <summary>
        /// On every navigation, asks the page-level removeClassFromElement function to drop the
        /// "show" class from _elementRef.
        /// </summary>
        private async void OnLocationChanged(object sender, LocationChangedEventArgs args)
        {
            await _jsRuntime.InvokeVoidAsync("removeClassFromElement", _elementRef, "show");
        }

        /// <summary>
        /// Reloads the profile whenever UserService raises ProfileChanged and re-renders so the
        /// header shows the new data.
        /// </summary>
        private async void OnProfileChange(object caller, EventArgs eventArgs)
        {
            user = await _userService.UserProfile.LazyGet();
            StateHasChanged();
        }

        /// <summary>
        /// Delegates to the slide-out service to open the basket panel.
        /// </summary>
        private void OpenSideBasket()
        {
            _slideOutService.OpenBasketSlideOut();
        }

        /// <summary>
        /// Re-reads the mode state after GSRenderer signals a change. The re-render comes from the
        /// EventCallback that invokes this method, not from an explicit call here.
        /// </summary>
        private async Task GuestServicesModeUpdated() {
            _guestServicesMode = await _gsService.GetGuestServiceModeState();
        }

        /// <summary>
        /// Passes true to the service's ReleaseBasket. The banner then offers the Guest Services
        /// link once EditingBasketId is empty.
        /// </summary>
        private async Task ReleaseBasket() {
            await _gsService.ReleaseBasket(true);
        }

        /// <summary>
        /// Removes all three event subscriptions and disposes the module. Removing handlers that
        /// were never added, as in non-client mode, has no effect on these events.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _evberelState.Basket.Changed -= UpdateBasketTotalItems;
            _navigationManager.LocationChanged -= OnLocationChanged;
            _userService.ProfileChanged -= OnProfileChange;

            // The module reference is null when the component is disposed before its first render
            // finished, so disposal is skipped in that case.
            if (_handler != null)
            {
                await _handler.DisposeAsync();
            }
        }
    }
}
