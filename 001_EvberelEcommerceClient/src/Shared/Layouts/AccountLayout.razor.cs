/*
 * Renders the shared frame for account pages by building the render tree by hand: a fixed header,
 * a profile header with the user's photo and first name, a row of top-level account links, a
 * second row with the children of whichever top-level route matches the current URL, then the
 * routed page body and a footer. Desktop and mobile versions of both link rows are emitted and
 * switched by breakpoint CSS classes. The link list is built once during initialization from
 * bootstrap settings and a waiver query. The profile is reloaded whenever the user service raises
 * ProfileChanged. On an in-process JS runtime a JavaScript module is imported, and its
 * attachMovement function runs after the first render and after each navigation to a new location.
 */
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.Client.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using TraderX.Core.BlazorPreRenderPattern;
using TraderX.Core.Shared.Client.StateManagement;


namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    /// <summary>
    /// Layout for the account area; it implements IAsyncDisposable so the event handlers, the
    /// persisted-state subscription and the JS module reference it acquires during initialization
    /// are released when the layout is torn down.
    /// </summary>
    public class AccountLayout : LayoutComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Scoped-CSS attribute stamped on every element built below; the raw markup strings in
        /// this class carry the same attribute literally, so changing this value without changing
        /// them would leave those elements outside the scoped styles.
        /// </summary>
        private const string ScopeAttribute = "b-re38g8fral";
        /// <summary>
        /// SVG path markup handed to the Icon component to draw the alert indicator beside routes
        /// with ShowAlertIndicator set.
        /// </summary>
        private const string AlertIconMarkup = "<path fill=\"currentColor\" d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"></path>";

        [Inject] private IAccountWaiverApi _accountWaiverApi { get; set; }
        [Inject] private PersistentComponentState _applicationState { get; set; }
        [Inject] private IJSRuntime _jsRunTime { get; set; }
        [Inject] private BootstrapService _bootStrapService { get; set; }
        [Inject] private UserService _userService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<AccountLayout> _localizer { get; set; }

        /// <summary>
        /// Top-level account routes in display order; starts empty so the first render before
        /// CreateNav finishes shows no links, and is replaced wholesale, never mutated, once the
        /// routes are built.
        /// </summary>
        private List<PageRoute> _pageRoutes = new();
        private ActivityMonitor _monitor = new();
        /// <summary>
        /// Profile of the signed-in guest, null until GetSelf completes; the render code reads it
        /// through null-conditional access for that reason.
        /// </summary>
        private SimpleGuestProfile _self;
        /// <summary>
        /// Last location seen by the LocationChanged handler, used to skip repeat notifications for
        /// the same URL.
        /// </summary>
        private string? _lastLocation;
        /// <summary>
        /// Set once attachMovement has been called from OnAfterRender, so later renders don't call
        /// it again; navigation calls go through the LocationChanged handler instead.
        /// </summary>
        private bool _hasAttachedMovement;
        /// <summary>
        /// Imported JS module; it stays null on runtimes that are not in-process, so every JS call
        /// in this class is skipped there.
        /// </summary>
        private IJSInProcessObjectReference? _handler;
        /// <summary>
        /// Subscription returned by the prerender state helper in CreateNav; DisposeAsync disposes
        /// it.
        /// </summary>
        private PersistingComponentStateSubscription _persistingStateSubscription;

        /// <summary>
        /// Photo of the loaded profile, or null while _self has not been fetched yet.
        /// </summary>
        private string? _profilePhoto
        {
            get
            {
                return _self?.Photo;
            }
        }

        /// <summary>
        /// Builds the whole layout. Sequence numbers are fixed per call site, so the renderer can
        /// match elements across renders, including items emitted repeatedly inside the loops. Each
        /// OpenElement/OpenComponent must be balanced by its Close call in this same order, or the
        /// tree nests wrongly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style b-re38g8fral>\r\n    .profile-layout-styles {\r\n        --evberel-navigation-bg: 255,255,255 !important;\r\n        --evberel-navigation-bg-opacity: 1;\r\n        --evberel-navigation-color: black !important;\r\n        margin-top: 0;\r\n    }\r\n</style>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "d-flex flex-column min-vh-100 bg-evberel-grey");
            builder.AddAttribute(3, ScopeAttribute);

            builder.OpenComponent<EvberelHeader>(4);
            builder.AddAttribute(5, "Fixed", true);
            builder.AddAttribute(6, "AdditionalClass", "profile-layout-styles");
            builder.CloseComponent();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "flex-grow-1");
            builder.AddAttribute(10, ScopeAttribute);

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "container mb-3");
            builder.AddAttribute(13, ScopeAttribute);
            // AuthorizeView chooses the profile header: only the Authorized branch shows the real
            // photo and name, while the Authorizing and NotAuthorized branches pass an empty image
            // and showName false, which renders a skeleton placeholder instead of the name.
            builder.OpenComponent<AuthorizeView>(14);
            builder.AddAttribute(15, "Authorized", (RenderFragment<AuthenticationState>)(context => header => RenderProfileHeader(header, _profilePhoto, true)));
            builder.AddAttribute(30, "Authorizing", (RenderFragment)(header => RenderProfileHeader(header, string.Empty, false)));
            builder.AddAttribute(45, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => header => RenderProfileHeader(header, string.Empty, false)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "row d-none d-lg-block");
            builder.AddAttribute(63, ScopeAttribute);
            builder.OpenElement(64, "nav");
            builder.AddAttribute(65, "class", "navbar navbar-expand position-relative navbar-light m-0 p-0");
            builder.AddAttribute(66, ScopeAttribute);
            builder.AddMarkupContent(67, "<div class=\"position-absolute w-100 h-100\" b-re38g8fral><div class=\"row h-100\" b-re38g8fral><div class=\"col\" b-re38g8fral></div>\r\n                        <div class=\"col profile-nav--bg\" b-re38g8fral></div></div></div>\r\n                ");
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "container");
            builder.AddAttribute(70, "style", "z-index: 6");
            builder.AddAttribute(71, ScopeAttribute);
            builder.OpenElement(72, "ul");
            builder.AddAttribute(73, "class", "navbar-nav text-nowrap w-100");
            builder.AddAttribute(74, ScopeAttribute);
            // Desktop row of top-level links, shown from the lg breakpoint up.
            foreach (var pageRoute in _pageRoutes)
            {
                // Only the first route gets the extra profile-nav class and ps-4 padding; the
                // comparison is by reference against the list's first element, and First() cannot
                // throw here because the loop only runs when the list has items.
                var isFirst = pageRoute == _pageRoutes.First();
                builder.OpenElement(75, "li");
                builder.AddAttribute(76, "class", "d-flex nav-item");
                builder.AddAttribute(77, ScopeAttribute);
                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "class", "profile-nav--bg " + (isFirst ? "profile-nav" : ""));
                builder.AddAttribute(80, ScopeAttribute);
                builder.OpenComponent<NavLink>(81);
                builder.AddAttribute(82, "class", "nav-link py-3 px-4 h-100 d-flex flex-row align-items-center");
                builder.AddAttribute(83, "ActiveClass", "evberel-bg--primary text-white overflow-hidden");
                builder.AddAttribute(84, "href", pageRoute.Route);
                builder.AddAttribute(85, "ChildContent", (RenderFragment)(content => RenderRouteContent(content, pageRoute, isFirst ? "ps-4" : "")));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // Filler item that takes the remaining width, pushing the Account Details link to the
            // right end of the row.
            builder.AddMarkupContent(95, "<li class=\"flex-grow-1 profile-nav--bg\" b-re38g8fral></li>\r\n\r\n                        ");
            builder.OpenElement(96, "li");
            builder.AddAttribute(97, "class", "nav-item d-none d-md-block");
            builder.AddAttribute(98, ScopeAttribute);
            builder.OpenComponent<NavLink>(99);
            builder.AddAttribute(100, "class", "nav-link d-flex align-items-center h-100");
            builder.AddAttribute(101, "ActiveClass", "evberel-bg--primary text-white overflow-hidden");
            builder.AddAttribute(102, "href", "/account/profile");
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(104, "<i class=\"bi bi-person fs-4 me-2\" b-re38g8fral></i> ");
                content.OpenElement(105, "span");
                content.AddAttribute(106, "class", "me-2");
                content.AddAttribute(107, ScopeAttribute);
                content.AddContent(108, _localizer["Account Details"].Value);
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Second desktop row, rendered only when the current URL matches a top-level route,
            // listing that route's children; for example /account/profile matches none of the
            // built routes, so no child row appears there.
            if (HasActivePathRoute())
            {
                builder.OpenElement(109, "nav");
                builder.AddAttribute(110, "class", "navbar navbar-expand navbar-dark w-100 m-0 p-0 d-none d-lg-block evberel-bg--primary");
                builder.AddAttribute(111, ScopeAttribute);
                builder.OpenElement(112, "div");
                builder.AddAttribute(113, "class", "container");
                builder.AddAttribute(114, ScopeAttribute);
                builder.OpenElement(115, "ul");
                builder.AddAttribute(116, "class", "navbar-nav text-nowrap flex-grow-1");
                builder.AddAttribute(117, ScopeAttribute);
                // The null-forgiving operator relies on the HasActivePathRoute check just above,
                // which evaluates the same lookup against the same URL.
                foreach (var child in GetActivePageRoute()!.Children)
                {
                    RenderChildRoute(builder, child, "active");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Mobile version of the top-level links, hidden from lg up; the arrow buttons around
            // the list start hidden via inline style.
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "d-lg-none");
            builder.AddAttribute(137, ScopeAttribute);
            builder.OpenElement(138, "nav");
            builder.AddAttribute(139, "class", "navbar navbar-expand navbar-light p-0 w-100 nav-container");
            builder.AddAttribute(140, ScopeAttribute);
            builder.AddMarkupContent(141, "<button class=\"nav-arrow\" left style=\"visibility: hidden;\" b-re38g8fral></button>\r\n                ");
            builder.OpenElement(142, "ul");
            builder.AddAttribute(143, "class", "navbar-nav text-nowrap profile-nav--bg rounded-pill flex-grow-1");
            builder.AddAttribute(144, ScopeAttribute);
            foreach (var pageRoute in _pageRoutes)
            {
                builder.OpenElement(145, "li");
                builder.AddAttribute(146, "class", "nav-item");
                builder.AddAttribute(147, ScopeAttribute);
                builder.OpenComponent<NavLink>(148);
                builder.AddAttribute(149, "class", "d-flex nav-link rounded-pill py-3 px-4");
                builder.AddAttribute(150, "ActiveClass", "evberel-bg--primary text-white active");
                builder.AddAttribute(151, "href", pageRoute.Route);
                builder.AddAttribute(152, "ChildContent", (RenderFragment)(content => RenderRouteContent(content, pageRoute, null)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(161, "\r\n                <button class=\"nav-arrow\" right style=\"visibility: hidden;\" b-re38g8fral></button>");
            builder.CloseElement();
            builder.CloseElement();

            // Mobile child row, under the same condition as the desktop one; it differs in margin,
            // the nav-arrow buttons and the active class passed to each child link.
            if (HasActivePathRoute())
            {
                builder.OpenElement(162, "nav");
                builder.AddAttribute(163, "class", "navbar navbar-expand navbar-dark w-100 m-0 mt-2 p-0 d-lg-none evberel-bg--primary nav-container");
                builder.AddAttribute(164, ScopeAttribute);
                builder.AddMarkupContent(165, "<button class=\"nav-arrow\" left style=\"visibility: hidden;\" b-re38g8fral></button>\r\n                ");
                builder.OpenElement(166, "ul");
                builder.AddAttribute(167, "class", "navbar-nav text-nowrap flex-grow-1");
                builder.AddAttribute(168, ScopeAttribute);
                foreach (var child in GetActivePageRoute()!.Children)
                {
                    RenderChildRoute(builder, child, "active testpointer");
                }
                builder.CloseElement();
                builder.AddMarkupContent(186, "\r\n                <button class=\"nav-arrow\" right style=\"visibility: hidden;\" b-re38g8fral></button>");
                builder.CloseElement();
            }

            builder.OpenElement(187, "div");
            builder.AddAttribute(188, "class", "row g-0 bg-white");
            builder.AddAttribute(189, ScopeAttribute);
            // Routed page content supplied to the layout.
            builder.AddContent(190, Body);
            builder.CloseElement();
            builder.CloseElement();

            // Floating Account Details button fixed to the bottom-right corner on screens below
            // lg.
            builder.OpenElement(192, "div");
            builder.AddAttribute(193, "class", "d-lg-none d-flex position-fixed bottom-0 end-0 mb-3 me-3");
            builder.AddAttribute(194, "style", "z-index: 6;");
            builder.AddAttribute(195, ScopeAttribute);
            builder.OpenComponent<NavLink>(196);
            builder.AddAttribute(197, "class", "button button--secondary p-2 d-flex align-items-center evberel-bg--primary text-white active");
            builder.AddAttribute(198, "href", "/account/profile");
            builder.AddAttribute(199, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(200, "a");
                content.AddAttribute(201, "class", "nav-link text-white d-flex flex-row align-items-center");
                content.AddAttribute(202, ScopeAttribute);
                content.OpenElement(203, "i");
                content.AddAttribute(204, "class", "bi bi-person fs-5 me-2");
                content.AddAttribute(205, ScopeAttribute);
                content.AddContent(206, _localizer["Details"].Value);
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<Footer>(208);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the photo plus either the first name or, when showName is false, a 100px by 20px
        /// skeleton bar in its place; _self may still be null here, in which case the name span is
        /// empty.
        /// </summary>
        private void RenderProfileHeader(RenderTreeBuilder builder, string? image, bool showName)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-between justify-content-lg-start mt-3");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-items-center justify-content-start");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenComponent<ProfilePhoto>(6);
            builder.AddAttribute(7, "Size", (object)ProfilePhoto.ImageSize.Large);
            builder.AddAttribute(8, "Image", image);
            builder.CloseComponent();
            if (showName)
            {
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", "h3 ps-3 mb-0");
                builder.AddAttribute(11, ScopeAttribute);
                builder.AddContent(12, _self?.FirstName);
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<Skeleton>(13);
                builder.AddAttribute(14, "Class", "ps-3 mb-0");
                builder.AddAttribute(15, "Height", "20px");
                builder.AddAttribute(16, "Width", "100px");
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one child link with the given active class and a triangle marker below it; static
        /// because it only reads its arguments and the scope constant.
        /// </summary>
        private static void RenderChildRoute(RenderTreeBuilder builder, PageRoute child, string activeClass)
        {
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "position-relative");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenComponent<NavLink>(3);
            builder.AddAttribute(4, "class", "nav-link d-flex nav-item py-3 px-4");
            builder.AddAttribute(5, "ActiveClass", activeClass);
            builder.AddAttribute(6, "href", child.Route);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => RenderRouteContent(content, child, null)));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n                                <span class=\"triangle position-absolute top-100 start-50 translate-middle-x\" b-re38g8fral></span>");
            builder.CloseElement();
        }

        /// <summary>
        /// Emits the label of a route and, if ShowAlertIndicator is set, a red alert icon after it.
        /// </summary>
        private static void RenderRouteContent(RenderTreeBuilder builder, PageRoute pageRoute, string? cssClass)
        {
            builder.OpenElement(0, "div");
            // A null class omits the attribute entirely, whereas an empty string, as passed for
            // non-first desktop links, emits class="".
            if (cssClass is not null)
            {
                builder.AddAttribute(1, "class", cssClass);
            }
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddContent(3, pageRoute.DisplayText);
            builder.CloseElement();
            if (pageRoute.ShowAlertIndicator)
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", "text-danger ps-1");
                builder.AddAttribute(6, ScopeAttribute);
                builder.OpenComponent<Evberel.Components.Client.Icon>(7);
                builder.AddAttribute(8, "Markup", AlertIconMarkup);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Initialization runs through the activity monitor, and the base implementation is awaited
        /// only after it completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await _monitor.RunTask(Initialize());

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Wires up the event handlers, builds the route list, loads the profile, then imports the
        /// JS module when possible.
        /// </summary>
        private async Task Initialize()
        {
            // Both subscriptions are removed in DisposeAsync; leaving them would keep this layout
            // referenced by the longer-lived services.
            _userService.ProfileChanged += OnProfileChange;
            _navigationManager.LocationChanged += NavigationManagerOnLocationChanged;

            // Routes are built before the profile is fetched; until CreateNav completes,
            // _pageRoutes stays the empty list.
            await CreateNav();

            await GetSelf();

            // The module is imported only on an in-process runtime, because the handler is later
            // called through the synchronous InvokeVoid, which IJSInProcessObjectReference
            // provides.
            if (_jsRunTime is IJSInProcessRuntime)
            {
                var module = await _jsRunTime.InvokeAsync<IJSInProcessObjectReference>("import",
                    "./Shared/Layouts/AccountLayout.razor.js");

                _handler = module;
            }
        }

        /// <summary>
        /// Runs attachMovement after the first render that occurs once the module is loaded;
        /// because the import finishes during initialization, this may not be the very first
        /// render, hence the flag rather than firstRender.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (_handler is not null && !_hasAttachedMovement)
            {
                _hasAttachedMovement = true;
                _handler?.InvokeVoid("attachMovement");
                return;
            }
        }

        /// <summary>
        /// Re-runs attachMovement after navigation, since the link rows can change with the active
        /// route; repeated events for an unchanged location are ignored.
        /// </summary>
        private void NavigationManagerOnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            if (e.Location == _lastLocation)
            {
                return;
            }
            _lastLocation = e.Location;

            // Does nothing when the module was never imported.
            _handler?.InvokeVoid("attachMovement");
        }

        /// <summary>
        /// True when some top-level route matches the current URL; see GetActivePageRoute.
        /// </summary>
        private bool HasActivePathRoute()
        {
            return GetActivePageRoute() is not null;
        }

        private PageRoute? GetActivePageRoute()
        {
            // Lowercased so the comparison with the lowercase route strings does not depend on how
            // the URL was typed.
            var currentPath = _navigationManager.ToBaseRelativePath(_navigationManager.Uri).ToLower();

            // The query string is dropped so its contents can't cause a match.
            if (currentPath.Contains("?"))
            {
                currentPath = currentPath.Split('?').First();
            }

            // The base-relative path has no leading slash, while routes do, so one is added before
            // comparing.
            var comparePath = "/" + currentPath;
            var activePageRoute = _pageRoutes.FirstOrDefault(r => comparePath.Contains(r.Route)
             || r.Children.Any(c => comparePath.Contains(r.Route)));

            return activePageRoute;
        }

        /// <summary>
        /// Event handlers must return void, so this is async void; the caller cannot await it or
        /// observe its exceptions.
        /// </summary>
        private async void OnProfileChange(object? caller, EventArgs eventArgs)
        {
            await GetSelf();
        }

        /// <summary>
        /// Loads the profile through the user service and requests a re-render so the header picks
        /// up the new name and photo.
        /// </summary>
        private async Task GetSelf()
        {
            _self = await _userService.UserProfile.LazyGet();

            StateHasChanged();
        }

        /// <summary>
        /// Builds the account navigation from the bootstrap settings. Overview and Friends and
        /// Family are always present; Payments and Statistics depend on flags. With both flags off
        /// the result has two routes, with both on four, in the order Overview, Payments, Friends
        /// and Family, Statistics.
        /// </summary>
        private async Task<List<PageRoute>> GetPageRoutes()
        {
            var pageRoutes = new List<PageRoute>();

            var bootstrap = await _bootStrapService.BootstrapInfoWrapper.LazyGet();

            // Localized strings are assigned to string properties through LocalizedString's
            // implicit conversion to its value.
            PageRoute overviewPageRoute = new()
            {
                DisplayText = _localizer["Overview"],
                Route = "/account/overview",
                Children = new()
                {
                    new()
                    {
                        DisplayText = _localizer["Order History"],
                        Route = "/account/overview/orders"
                    },
                    new()
                    {
                        DisplayText = _localizer["Products and Reservations"],
                        Route = "/account/overview/products"
                    },
                    new()
                    {
                        DisplayText = _localizer["Vouchers"],
                        Route = "/account/overview/vouchers"
                    }
                }
            };

            // The waiver tab adds a fourth Overview child; one call to the waiver API sets the
            // alert flag on both that child and the Overview route itself, so the top-level link
            // also shows the indicator.
            if (bootstrap.WaiverSettings.GuestProfileWaiverManagementTab)
            {
                var hasUnsignedWaivers = await _accountWaiverApi.GuestHasUnsignedWaivers();
                overviewPageRoute.ShowAlertIndicator = hasUnsignedWaivers;
                overviewPageRoute.Children.Add(new()
                {
                    DisplayText = _localizer["Waivers"],
                    Route = "/account/overview/waivers",
                    ShowAlertIndicator = hasUnsignedWaivers
                });
            }

            pageRoutes.Add(overviewPageRoute);


            // Read before the flag check, and null-checked below, because only the alias is taken
            // from it.
            var storedValueSettings = bootstrap.StoredValueSettings;
            if (bootstrap.CentralizedSettings.EnableStoredValueTransactionHistory)
            {
                // Uses the configured alias for the stored value label when it has non-whitespace
                // text, otherwise the literal Stored Value, which is not passed through the
                // localizer.
                var storedValueName = (!string.IsNullOrWhiteSpace(storedValueSettings?.StoredValueAlias)) ? storedValueSettings.StoredValueAlias : "Stored Value";
                pageRoutes.Add(new()
                {
                    DisplayText = _localizer["Payments"],
                    Route = "/account/payments",
                    Children = new()
                    {
                        new()
                        {
                            DisplayText = storedValueName,
                            Route = "/account/payments/storedvalue"
                        },
                        new()
                        {
                            DisplayText = _localizer["Payment Plans"],
                            Route = "/account/payments/paymentplans"
                        }
                    }
                });
            }

            pageRoutes.Add(new()
            {
                DisplayText = _localizer["Friends and Family"],
                Route = "/account/friends",
                Children = new()
                {
                    new()
                    {
                        DisplayText = _localizer["Relationships"],
                        Route = "/account/friends/relationships"
                    }
                }
            });

            // Statistics appears only when enabled in the centralized settings.
            if (bootstrap.CentralizedSettings.EnableStatistics)
            {
                pageRoutes.Add(new()
                {
                    DisplayText = _localizer["Statistics"],
                    Route = "/account/statistics",
                    Children = new()
                    {
                        new()
                        {
                            DisplayText = _localizer["Personal Statistics"],
                            Route = "/account/statistics/personal"
                        },
                        new()
                        {
                            DisplayText = _localizer["Leaderboard"],
                            Route = "/account/statistics/leaderboard"
                        }
                    }
                });
            }

            return pageRoutes;
        }

        /// <summary>
        /// Builds the route list through the injected PersistentComponentState under the key
        /// FetchPageRoutes, and keeps the returned subscription in _persistingStateSubscription for
        /// disposal.
        /// </summary>
        private async Task CreateNav()
        {
            _pageRoutes = (await _applicationState.WithPreRenderSupport(async () => await GetPageRoutes(), "FetchPageRoutes"))
                  .AssignSubscription(ref _persistingStateSubscription);
        }

        /// <summary>
        /// Releases everything Initialize acquired, in reverse: event handlers, persisted-state
        /// subscription, then the JS module reference.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // Guarded with null checks so disposal doesn't throw if injection never populated
            // these properties.
            if(_userService is not null) _userService.ProfileChanged -= OnProfileChange;
            if (_navigationManager is not null) _navigationManager.LocationChanged -= NavigationManagerOnLocationChanged;

            _persistingStateSubscription.Dispose();

            // The handler exists only when the module was imported on an in-process runtime.
            if (_handler is not null)
            {
                await _handler.DisposeAsync();
            }
        }

        /// <summary>
        /// One navigation entry: label, target path, nested entries and whether to show the alert
        /// icon.
        /// </summary>
        internal class PageRoute
        {
            public string DisplayText { get; set; }
            public string Route { get; set; }
            /// <summary>
            /// Defaults to an empty list so routes declared without children, such as the
            /// second-level entries, can be looped over and added to without null checks.
            /// </summary>
            public List<PageRoute> Children { get; set; } = new();
            public bool ShowAlertIndicator { get; set; }
        }
    }
}
