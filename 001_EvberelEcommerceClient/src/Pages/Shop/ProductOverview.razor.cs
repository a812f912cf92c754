/*
 * Renders the shop page for one product, chosen by the integer route id, with a hand-built
 * RenderTreeBuilder tree. First initialisation and each parameter change run InitialisePage
 * through an ActivityMonitor. It loads the product from persisted prerender state or the product
 * API, then sets the heading, overview text, checkout steps and a not-found flag that the render
 * methods read. The tree shows a skeleton while initialising, then a hero with Overview and Info
 * tabs or an error message. Persist saves the product across the prerender hand-off, and a JS
 * module decides whether the basket slide-out opens.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Humanizer;
using Markdig;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.ContentManagement.Shared.Components.Content;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.Shared.Client.StateManagement;


namespace Evberel.Ecommerce.Client.Pages.Shop
{
    [SEOHint("ProductOverview")]
    [Route("/shop/product/{id:int}"), Route("/shop/product/{id:int}/{Slug}")]
    [Layout(typeof(MainLayout))]
    public class ProductOverview : ComponentBase, IAsyncDisposable
    {
        #region Parameters

        /// <summary>
        /// Route id of the product. A changed value triggers a reload in InitialisePage and the
        /// same value skips it. An Id of 0 equals the initial _previousProductId, so it loads
        /// nothing.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public string Slug { get; set; }

        #endregion

        #region inject

        [Inject] private CheckoutStepService _checkoutStepService { get; set; }
        [Inject] private IGuestProfileApi _guestProfileApi { get; set; }
        [Inject] private IProductPaymentPlanApi _productPaymentPlanApi { get; set; }
        [Inject] private IEvberelModalService _evberelModalService { get; set; }
        [Inject] private IBootstrapState _bootstrapState { get; set; }
        [Inject] private IGoogleAnalyticService _googleAnalyticService { get; set; }
        [Inject] private BootstrapService _bootstrapService { get; set; }
        [Inject] private UserService _userService { get; set; }
        [Inject] private BasketService _basketService { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private IEvberelSlideOutService _slideOutService { get; set; }
        /// <summary>
        /// Carries the product across the prerender-to-interactive hand-off under the key EProduct,
        /// written by Persist and read at most once by InitialisePage.
        /// </summary>
        [Inject] private PersistentComponentState _persistingState { get; set; }
        [Inject] private IEvberelBannerService _evberelBannerService { get; set; }
        [Inject] private IEProductApi _eProductApi { get; set; }
        [Inject] private IEvberelState _evberelState { get; set; }
        [Inject] private IStringLocalizer<ProductOverview> _localizer { get; set; }

        #endregion

        #region Cascading Params
        [CascadingParameter]
        private Task<AuthenticationState> ExistingCascadedAuthenticationState { get; set; }
        #endregion

        #region Private Fields

        /// <summary>
        /// Scoped-CSS attribute name added without a value to the elements this component opens, so
        /// its isolated styles match them.
        /// </summary>
        private const string CssScope = "b-hvbtqo79vt";

        private EProductResponse _product;
        private string _heading = "";
        /// <summary>
        /// Copy of the heading from bootstrap settings. InitialisePage uses it to restore _heading
        /// after an Event product replaced it with the localized Add Tickets text.
        /// </summary>
        private string _configuredHeading = "";
        private string _helpMarkdown = "";
        private string _productOverviewText { get; set; } = "";
        /// <summary>
        /// Wraps each InitialisePage run via RunTask and is handed to ActivityStatusView, which
        /// picks between the Initializing and Loaded fragments. RenderLoaded also reads its
        /// IsLoading flag.
        /// </summary>
        private ActivityMonitor _productOverviewMonitor = new();
        /// <summary>
        /// Set only once isDesktop returns true, so after the slide-out opens, later renders stop
        /// reopening it. On a non-desktop result it stays false and each render asks again.
        /// </summary>
        private bool _basketSlideoutWasTriggered;
        /// <summary>
        /// Id of the last loaded product. 0 means nothing has been loaded yet, and that value also
        /// gates the one-time read of persisted state.
        /// </summary>
        private int _previousProductId;
        private PersistingComponentStateSubscription _persistingSubscription;
        /// <summary>
        /// JS module reference. It stays null unless the runtime is in-process, so the after-render
        /// slide-out check does nothing during server prerender.
        /// </summary>
        private IJSInProcessObjectReference _script; 
        
        #endregion

        #region Private Props

        private bool _isLoading { get; set; }
        private bool isProductNotFound { get; set; }
        private List<ICheckoutStep> _checkoutSteps = new();

        #endregion
        
        #region Properties Handlers

        /// <summary>
        /// Title fallback chain: SEO page name, then product name, then the localized Product
        /// Overview. For example, a product with no ProductSeo and Name "Gift Card" gives "Gift
        /// Card", and a null product gives the localized text.
        /// </summary>
        private string _pageTitle =>
            _product?.ProductSeo?.SEOFriendlyPageName ??
            _product?.Name ??
            _localizer["Product Overview"].Value;

        #endregion

        #region Rendering

        /// <summary>
        /// Sequence numbers are fixed literals per source position so the renderer's diff can match
        /// frames across renders; gaps between them are harmless. Order: SEO tags, product SEO,
        /// page title, then the status view choosing skeleton or content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", "ProductOverview");
            // Name is null until a product is loaded.
            builder.AddAttribute(2, "Name", _product?.Id.ToString());
            builder.CloseComponent();

            builder.OpenComponent<ProductSEORenderer>(4);
            builder.AddAttribute(5, "Product", _product);
            builder.CloseComponent();

            builder.OpenComponent<EvberelTitle>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, _pageTitle)));
            builder.CloseComponent();

            builder.OpenComponent<ActivityStatusView>(11);
            builder.AddAttribute(12, "Monitor", (IStateMonitor)_productOverviewMonitor);
            builder.AddAttribute(13, "SuppressReloadingState", true);
            builder.AddAttribute(14, "Initializing", (RenderFragment)RenderInitializing);
            builder.AddAttribute(38, "Loaded", (RenderFragment)RenderLoaded);
            builder.CloseComponent();
        }

        /// <summary>
        /// Static placeholder that mirrors the loaded layout: a hero skeleton, three tab skeletons
        /// and three step circles. It reads no instance state, which is why it can be static.
        /// </summary>
        private static void RenderInitializing(RenderTreeBuilder builder)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "min-vh-100 product-overview__wrapper skeleton-container--reverse");
            builder.AddAttribute(17, CssScope);

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "product-overview__hero");
            builder.AddAttribute(20, CssScope);
            builder.OpenComponent<ProductHeroSkeleton>(21);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "product-overview__overview");
            builder.AddAttribute(25, CssScope);

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "d-flex justify-content-between w-100 gap-2 px-4 ghost-tile__tab-container");
            builder.AddAttribute(28, CssScope);
            // Each pass emits a sibling with the same sequence number 29, so the diff matches them
            // by position.
            for (var tab = 0; tab < 3; tab++)
            {
                builder.OpenComponent<Skeleton>(29);
                builder.AddAttribute(30, "Class", "w-50 h-50 d-flex justify-content-center align-self-center");
                builder.AddAttribute(31, "Height", "50%");
                builder.AddAttribute(32, "Width", "50%");
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "ghost-tile__stepper-container d-flex justify-content-center gap-2 pt-4");
            builder.AddAttribute(36, CssScope);
            for (var step = 0; step < 3; step++)
            {
                builder.OpenComponent<CircleSkeleton>(37);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Three outcomes. If a product is present, it shows the hero and tabs and returns. If
        /// there is no product after loading and isProductNotFound is set, it shows the not-found
        /// message linking to the root. Otherwise it renders nothing.
        /// </summary>
        private void RenderLoaded(RenderTreeBuilder builder)
        {
            if (_product != null)
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "min-vh-100 product-overview__wrapper");
                builder.AddAttribute(41, CssScope);

                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "product-overview__hero");
                builder.AddAttribute(44, CssScope);
                builder.OpenComponent<ProductHero>(45);
                builder.AddAttribute(46, "EProduct", _product);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "product-overview__overview");
                builder.AddAttribute(50, CssScope);
                builder.OpenComponent<Tabs>(51);
                builder.AddAttribute(52, "Even", true);
                // Switching tabs calls ForceCloseBasket with the tab name.
                builder.AddAttribute(53, "TabChangedCallback", EventCallback.Factory.Create<string>(this, ForceCloseBasket));
                builder.AddAttribute(54, "ChildContent", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<TabsPanel>(55);
                    tabs.AddAttribute(56, "Label", _localizer["OVERVIEW"].Value);
                    tabs.AddAttribute(57, "ChildContent", (RenderFragment)RenderOverviewTab);
                    tabs.CloseComponent();

                    tabs.OpenComponent<TabsPanel>(126);
                    tabs.AddAttribute(127, "Label", _localizer["INFO"].Value);
                    tabs.AddAttribute(128, "ChildContent", (RenderFragment)RenderInfoTab);
                    tabs.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
                return;
            }

            if (!_productOverviewMonitor.IsLoading && isProductNotFound)
            {
                builder.OpenComponent<ErrorMessage>(134);
                builder.AddAttribute(135, "ErrorDialog", _localizer["Oops! We can’t find that page"].Value);
                builder.AddAttribute(136, "Link", "/");
                builder.AddAttribute(137, "ButtonText", _localizer["Go Back"].Value);
                builder.AddAttribute(138, "ErrorImage", "empty/undraw_logistics_x-4-dc.svg");
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Builds the Overview tab in this order: the checkout stepper at the Products step, the
        /// overview markdown and heading, a sign-in prompt for anonymous users, the purchase flow
        /// for the product type, then the products carousel.
        /// </summary>
        private void RenderOverviewTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "pt-4");
            builder.AddAttribute(60, CssScope);
            builder.OpenComponent<CheckoutStepper>(61);
            builder.AddAttribute(62, "ActiveStep", CheckoutStep.Products);
            builder.AddAttribute(63, "CheckoutSteps", _checkoutSteps);
            builder.CloseComponent();

            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "d-flex flex-column align-items-center justify-content-center mt-5");
            builder.AddAttribute(67, CssScope);

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "product-overview__overview-markup-container my-2");
            builder.AddAttribute(70, CssScope);
            // The product's markdown is converted to HTML by Markdig and emitted as a
            // MarkupString, so it is inserted as raw markup instead of escaped text.
            if (!string.IsNullOrEmpty(_productOverviewText))
            {
                builder.OpenElement(71, "div");
                builder.AddAttribute(72, CssScope);
                builder.OpenComponent<Text>(73);
                builder.AddAttribute(74, "DisableMargin", true);
                builder.AddAttribute(75, "Class", "fw-normal");
                builder.AddAttribute(76, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(77, (MarkupString)Markdown.ToHtml(_productOverviewText))));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "px-2 px-sm-4 product-overview__form-body mb-2 mb-sm-0");
            builder.AddAttribute(81, CssScope);
            // The heading comes from bootstrap settings, or is Add Tickets for events; a blank
            // value renders nothing.
            if (!string.IsNullOrWhiteSpace(_heading))
            {
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, CssScope);
                builder.OpenComponent<Text>(84);
                builder.AddAttribute(85, "Typography", Typography.H5);
                builder.AddAttribute(86, "DisableMargin", true);
                builder.AddAttribute(87, "ChildContent", (RenderFragment)(text => text.AddContent(88, _heading)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "product-overview__selector w-100");
            builder.AddAttribute(92, CssScope);
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "product-overview__body p-2 p-sm-4");
            builder.AddAttribute(95, CssScope);
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "d-flex flex-column align-items-center pb-4");
            builder.AddAttribute(98, CssScope);
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "product-overview__form-body");
            builder.AddAttribute(101, CssScope);

            // Only the NotAuthorized fragment is set, so signed-in users see nothing here and
            // anonymous users get a sign-in prompt and divider above the flow.
            builder.OpenComponent<AuthorizeView>(102);
            builder.AddAttribute(103, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => signIn =>
            {
                signIn.OpenComponent<SignInCallToAction>(104);
                signIn.CloseComponent();
                signIn.OpenComponent<Divider>(106);
                signIn.AddAttribute(107, "Thin", true);
                signIn.AddAttribute(108, "Subtle", true);
                signIn.AddAttribute(109, "Class", "my-5");
                signIn.CloseComponent();
            }));
            builder.CloseComponent();

            // The purchase flows render only when running in the browser, so a server prerender
            // leaves this area empty until the interactive render.
            if (OperatingSystem.IsBrowser())
            {
                // Standard, Membership and Experience share the single-variant flow with guests,
                // and Event uses the multi-variant flow. Any other type or a null product renders
                // no flow. Both flows call HandleAddToBasketComplete when done.
                switch (_product?.Type)
                {
                    case EProductType.Standard:
                    case EProductType.Membership:
                    case EProductType.Experience:
                        builder.OpenComponent<SingleVariantWithGuestsFlow>(110);
                        builder.AddAttribute(111, "Product", _product);
                        builder.AddAttribute(112, "OnAddToBasketComplete", EventCallback.Factory.Create(this, HandleAddToBasketComplete));
                        builder.CloseComponent();
                        break;
                    case EProductType.Event:
                        builder.OpenComponent<MultiVariantWithoutGuestsFlow>(113);
                        builder.AddAttribute(114, "Product", _product);
                        builder.AddAttribute(115, "OnAddToBasketComplete", EventCallback.Factory.Create(this, HandleAddToBasketComplete));
                        builder.CloseComponent();
                        break;
                }
            }

            // Five closes: the four wrappers opened for the selector plus the pt-4 container. The
            // carousel below therefore sits outside that padded block.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "d-flex justify-content-center");
            builder.AddAttribute(119, CssScope);
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "product-overview__carousel-body");
            builder.AddAttribute(122, CssScope);
            builder.OpenComponent<ProductsCarousel>(123);
            builder.AddAttribute(124, "CurrentProduct", Id);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderInfoTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(129, "div");
            builder.AddAttribute(130, "class", "container");
            builder.AddAttribute(131, CssScope);
            builder.OpenComponent<TraderLayout>(132);
            // The Info tab content is a layout scoped per product; for example, Id 42 gives the
            // scope productoverviewinfo_42.
            builder.AddAttribute(133, "Scope", $"productoverviewinfo_{Id}");
            builder.CloseComponent();
            builder.CloseElement();
        }

        #endregion

        #region On Init

        /// <summary>
        /// Registers Persist before any async work so the product can be saved when prerendering
        /// ends. The subscription is disposed in DisposeAsync.
        /// </summary>
        protected override void OnInitialized()
        {
            _persistingSubscription = _persistingState.RegisterOnPersisting(Persist);
            base.OnInitialized();
        }
        protected override async Task OnInitializedAsync()
        {
            // Bootstrap settings are read first so _heading and _configuredHeading are set before
            // InitialisePage may replace _heading for an Event product.
            var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            if (bootstrapInfo?.ProductOverviewSettings != null)
            {
                _heading = bootstrapInfo.ProductOverviewSettings.Heading;
                _configuredHeading = _heading;
                _helpMarkdown = bootstrapInfo.ProductOverviewSettings.HelpMarkdown;
            }

            // Runs the first load. Blazor then calls OnParametersSetAsync, whose second
            // InitialisePage run sees the same Id and returns at once.
            await _productOverviewMonitor.RunTask(InitialisePage());
            // The module is imported only on an in-process (WebAssembly) runtime; elsewhere
            // _script stays null.
            if (_jsRuntime is IJSInProcessRuntime)
            {
                 _script = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", "./Pages/Shop/ProductOverview.razor.js");
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The basket item is null when the state or the basket is not populated.
            var basketInfo = _evberelState?.Basket?.GetItem();
            
            if (!_basketSlideoutWasTriggered && _script != null)
            {
                // This is true only for a non-null basket whose IsEmpty is false. A null basket
                // gives null, then false; an empty basket gives false.
                if (!basketInfo?.IsEmpty ?? false)
                {
                    OpenSlideoutIfDesktop();
                }
            }
        }

        /// <summary>
        /// Reruns on every parameter set, but InitialisePage skips the work unless Id changed.
        /// Navigating from product 5 to product 7 reloads, while a re-render with 7 again does not.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await _productOverviewMonitor.RunTask(InitialisePage());
            await base.OnParametersSetAsync();
        }

        private async Task InitialisePage()
        {
            if (_previousProductId == Id)
            {
                return; // If the ID has not changed, no need to re-initialize
            }

            // Attempt to restore the product from persisted component state
            if (_previousProductId == 0 && _persistingState.TryTakeFromJson("EProduct", out EProductResponse product))
            {
                // Persisted state is tried only on the first load, when _previousProductId is 0,
                // and a successful take skips the API. A persisted null leaves _product unchanged.
                // A failed take, or any later Id change, goes to GetEProductById.
                if (product != null)
                {
                    _product = product;
                }
            }
            else
            {
                // API request to fetch product details if not found in persistence
                var productRequest = await _eProductApi.GetEProductById(Id);
                // A failed API response clears _product, which then sets isProductNotFound and
                // shows the not-found view.
                _product = productRequest.Success ? productRequest.Result : null;
            }

            // Update previous product ID to avoid redundant calls
            _previousProductId = Id; 
            // A product without overview text yields an empty string, which hides the markdown
            // block.
            _productOverviewText = _product?.Overview ?? "";
            // Checkout steps are fetched on each product change, even when no product was found.
            _checkoutSteps = await _checkoutStepService.GetCheckoutSteps(CheckoutStep.Products);
            
            // Update UI state
            isProductNotFound = _product == null;
            // The analytics view event fires only for a found product, once per Id change, with
            // settings derived from the bootstrap state.
            if (_product != null)
            {
                _googleAnalyticService.CreateEvent(new GAEventViewItem(_product,
                    GAHelper.ToSettings(_bootstrapState.Bootstrap.GetItem())));
                
                // Event products replace the heading with the localized Add Tickets. Any other
                // type restores the configured heading, undoing an earlier event page's text when
                // moving between products.
                if (_product.Type == EProductType.Event)
                {
                    _heading = _localizer["Add Tickets"].Value;
                }
                else
                {
                    _heading = _configuredHeading;
                }
            }
        }


        #endregion


        #region handlers
        /// <summary>
        /// Callback from the purchase flows: shows a success banner, then tries to open the basket
        /// slide-out on desktop.
        /// </summary>
        private void HandleAddToBasketComplete()
        {
            _evberelBannerService.Open(_localizer["You have successfully updated the cart."].Value); 
                OpenSlideoutIfDesktop();
        }

        /// <summary>
        /// Asks the JS module's isDesktop; only a true answer marks the slide-out as triggered and
        /// opens it. Being async void, it returns to callers before that check completes.
        /// </summary>
        private async void OpenSlideoutIfDesktop()
        {
            if (await _script.InvokeAsync<bool>("isDesktop"))
            {
                _basketSlideoutWasTriggered = true;
                _slideOutService.OpenBasketSlideOut();
            }
        }


        /// <summary>
        /// Any tab name other than the literal OVERVIEW asks the slide-out service to force-close
        /// slide-outs whose component is BasketSlideout.
        /// </summary>
        private void ForceCloseBasket(string tab)
        {
            if (tab != "OVERVIEW")
            {
                _slideOutService.ForceClose(new SlideOutCloseRequest(req =>
                    req.Component == typeof(BasketSlideout)));
            }
        }

        /// <summary>
        /// Called when component state is persisted. It writes the product under EProduct only if
        /// one is loaded, so after a not-found prerender there is nothing to restore and the client
        /// falls back to the API.
        /// </summary>
        public Task Persist()
        {
            if (_product is not null)
            {
                _persistingState.PersistAsJson("EProduct", _product);
            }

            return Task.CompletedTask;
        }

        #endregion

        #region Disposable

        /// <summary>
        /// Ends the persisting registration and releases the JS module if it was imported.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _persistingSubscription.Dispose();
            if (_script != null) await _script.DisposeAsync();
        }

        #endregion
    }
}
