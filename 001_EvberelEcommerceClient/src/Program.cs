/*
 * Configures and starts the Blazor WebAssembly client. It registers the app modules, view-model
 * API clients, layout components, checkout steps, payment provider clients and state services,
 * then sets up a named HttpClient and MSAL Azure AD B2C sign-in before building the host. Before
 * the host runs, it fixes the process-wide culture from browser storage or configuration and fills
 * the bootstrap state once, so both are ready for the first render. Main drives every step; the
 * private helpers either add registrations or, after Build, read services from the built host.
 */
using BlazorPro.BlazorSize;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.Components.Client.Helpers;
using Evberel.Components.Client.Services;
using Evberel.Ecommerce.Client.DataSourceProperties;
using Evberel.Ecommerce.Client.DataSourceProperties.RenderPropertyHandler;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.Shared.TUICs;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account.Clients;
using Evberel.Ecommerce.ViewModel.Shared.Api.Clients;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Evberel.Ecommerce.Client.State;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Authentication.WebAssembly.Msal;
using Microsoft.Extensions.Localization;
using System.Globalization;
using Toolbelt.Blazor.Extensions.DependencyInjection;
using TraderX.Core.AuthenticationModule.Client;
using TraderX.Core.ContentManagement.Client;
using TraderX.Core.ContentManagement.Shared.Services;
using TraderX.Core.ContentManagement.Shared.Services.Render;
using TraderX.Core.Essentials.Client.Models;
using TraderX.Core.Essentials.Client.Serialization;
using TraderX.Core.Essentials.Client.Services;
using Evberel.Components.Shared;
using TraderX.Core.Essentials.Client.Startup;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.FilesModule.Shared;
using TraderX.Core.IdentityModule.Client;
using TraderX.Core.IdentityModule.Client.AzureAdB2C;
using TraderX.Core.ImagesModule.Shared;
using TraderX.Core.SEOModule.Shared.Services;
using TraderX.Core.SEOModule.Shared.Services.Clients;
using TraderX.Core.Shared;
using TraderX.Core.Shared.Serialization;
using TraderX.Core.Shared.Client.StateManagement;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            // App renders into index.html's #app element; it holds its own HeadOutlet.
            builder.RootComponents.Add<App>("#app");

            // The list is filled here because AddTraderPublicEssentials receives it further down
            // in the registration chain.
            var moduleList = new ModuleList();
            RegisterModules(moduleList);

            // These two helpers run before the main chain. Where the chain registers the same
            // interface again, such as ICheckoutPaymentApi or ISEOApi, a single injection gets the
            // later registration, which here names the same client class.
            RegisterViewModelAPIClients(builder.Services);
            RegisterContentManagementServices(builder.Services);

            // Where an interface is added more than once, as IPaymentProviderClient is with four
            // providers and ICheckoutStep with Products, GuestDetail, GuestWaiver and
            // ReviewAndPay, injecting IEnumerable of it yields every implementation in the order
            // listed. Injecting the single interface yields only the last one, so reordering these
            // lines changes what consumers see. Localized resource files are looked up under the
            // Resources folder.
            builder.Services.AddLocalization(options => { options.ResourcesPath = "Resources"; })
                .AddTraderCoreClient(builder)
                .AddScoped<ICultureProvider, DefaultCultureProvider>()
                .AddScoped<IGoogleAnalyticService, GoogleAnalyticService>()
                .AddScoped<IBootstrapper, Bootstrapper>()
                .AddTraderPublicEssentials(builder, moduleList)
                .AddScoped<IAuthState, AuthState>()
                .AddScoped<ICookieStorage, CookieStorage>()
                .AddScoped<ICheckoutPaymentApi, CheckoutPaymentApiClient>()
                .AddScoped<IWorldlineOnlineEftposApi, WorldlineOnlineEftposPaymentApiClient>()
                .AddScoped<ICheckoutGuestDetailsApi, CheckoutGuestDetailsApiClient>()
                .AddScoped<IGuestStoredValueApi, GuestStoredValueApiClient>()
                .AddScoped<IGuestProfileApi, GuestProfileApiClient>()
                .AddScoped<Evberel.Ecommerce.ViewModel.Shared.State.IBootstrapState, Evberel.Ecommerce.Client.State.BootstrapState>()
                .AddScoped<DeploymentVersionProvider>()
                .AddScoped<ModalService>()
                .AddScoped<BrowserService>()
                .AddScoped<UserService>()
                .AddScoped<BootstrapService>()
                .AddScoped<IEvberelState, EvberelState>()
                .AddHeadElementHelper()
                .AddScoped<IHttpClientCaller, EvberelHttpClientCaller>()
                .AddScoped<BaseAddressAuthorizationMessageAzureHandler>()
                .AddScoped<CookieTokenHandler>()
                .AddScoped<ILayoutComponent, ImageBanner>()
                .AddScoped<IEvberelBannerDisplayTimeService, EvberelBannerDisplayTimeService>()
                .AddScoped<GuestServicesService>()
                .AddScoped<ISEOApi, SEOApiClient>()
                .AddScoped<BasketService>()
                .AddScoped<CartService>()
                .AddScoped<StoredValueService>()
                .AddScoped<CookieStorageService>()
                .AddScoped<RealTimeNotificationService>()
                .AddScoped<WarningMessageService>()
                .AddScoped<AuthenticationStateProvider, EvberelAuthenticationStateProvider>()
                .AddScoped<ILoginHelperService, LoginHelperService>()
                .AddScoped<IPaymentProviderClient, TriCardDogPaymentProviderClient>()
                .AddScoped<IPaymentProviderClient, WindcavePaymentProviderClient>()
                .AddScoped<IPaymentProviderClient, AfterpayPaymentProviderClient>()
                .AddScoped<IPaymentProviderClient, WorldlineOnlineEftposPaymentProviderClient>()
                .AddScoped<PaymentProviderClientFactory>()
                .AddScoped<ICheckoutWaiverApi, CheckoutWaiverApiClient>()
                .AddScoped<IGuestWaiverApi, GuestWaiverApiClient>()
                .AddScoped<ICheckoutStep, ProductsStep>()
                .AddScoped<ICheckoutStep, GuestDetailStep>()
                .AddScoped<ICheckoutStep, GuestWaiverStep>()
                .AddScoped<ICheckoutStep, ReviewAndPayStep>()
                .AddScoped<CheckoutStepService>()
                .AddScoped<DOMUtils>()
                .AddMediaQueryService()
                .AddBlazoredLocalStorage()
                .AddBlazoredSessionStorage()
                .AddResizeListener();

            // This named client sends server calls to the app's own base address, so relative API
            // paths reach the same origin. Outgoing requests pass through
            // BaseAddressAuthorizationMessageAzureHandler first, then CookieTokenHandler, then the
            // network handler. Both handlers are registered in the chain above, and the factory
            // needs those registrations to resolve them.
            builder.Services.AddHttpClient("API", client => client.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress))
                .AddHttpMessageHandler<BaseAddressAuthorizationMessageAzureHandler>()
                .AddHttpMessageHandler<CookieTokenHandler>();

            builder.Services.AddScoped<IModuleScript, AzureAdB2CAuthenticationModuleScript>();
            builder.Services.AddScoped<IAuthenticationProvider, AzureAdB2CAuthenticationProvider>();

            // Every identity setting below is read from this one configuration section, and a
            // missing key reads as null.
            var configSection = builder.Configuration.GetSection("TraderX.Core.IdentityModule.Client.AzureAdB2C");

            builder.Services.AddScoped<IAzureADB2CHelperService, AzureAdB2CHelperService>();
            builder.Services.AddMsalAuthentication(options => 
            {
                // MSAL authentication settings, such as the authority and client id, are bound
                // from the AzureAdB2CConfiguration subsection.
                configSection.Bind("AzureAdB2CConfiguration", options.ProviderOptions.Authentication);

                var defaultAccessTokenScopes = configSection.GetValue<string>("DefaultAccessTokenScope");

                // Token requests that name no explicit scopes use this scope.
                options.ProviderOptions.DefaultAccessTokenScopes.Add(defaultAccessTokenScopes);
                // The signed-in user's Identity.Name is taken from the given_name claim, so it
                // holds a first name rather than a unique identifier.
                options.UserOptions.NameClaim = "given_name";
                // The MSAL token cache lives in localStorage instead of the default
                // sessionStorage. Sign-in therefore survives closing the tab and is shared by tabs
                // of the same origin.
                options.ProviderOptions.Cache.CacheLocation = "localStorage";

                // With no LoginMode key the value is null and redirect is used; a value of popup
                // opens sign-in in a popup window instead.
                options.ProviderOptions.LoginMode =  configSection.GetValue<string>("LoginMode") ?? "redirect";
            });

            // Any component or service that injects a plain HttpClient gets a new API client from
            // the factory, with both handlers in place.
            builder.Services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("API"));
            // This removes every handler builder filter registered so far, including the logging
            // filter that AddHttpClient adds, so the API client pipeline holds only the two
            // handlers above. It has to follow AddHttpClient, which would otherwise register that
            // filter again.
            builder.Services.RemoveAll<IHttpMessageHandlerBuilderFilter>();

            builder.Services.AddLocalization();
            var host = builder.Build();

            // Both steps finish before RunAsync, so the first render already sees the chosen
            // culture and the stored bootstrap info.
            await SetCulture(host);
            await LoadBootstrap(host);

            await host.RunAsync();
        }

        /// <summary>
        /// Services such as LoginHelperService and the payment provider clients read the bootstrap
        /// info when they are created. Without prerendering nothing has persisted it for
        /// BootstrapState to restore, so it is loaded once here, before the first render. The
        /// host's services are the app's scope, so the components see the same state.
        /// </summary>
        private static async Task LoadBootstrap(WebAssemblyHost host)
        {
            // The state is resolved from the host's root provider. A null item means no bootstrap
            // info is stored yet, so the fetch runs at most once per start.
            var bootstrapState = host.Services.GetRequiredService<Evberel.Ecommerce.ViewModel.Shared.State.IBootstrapState>();
            if (bootstrapState.Bootstrap.GetItem() == null)
            {
                var bootstrapService = host.Services.GetRequiredService<BootstrapService>();
                // SetItemAsync stores whatever LazyGet returns. It is awaited so the host starts
                // running only after the state holds the value.
                await bootstrapState.Bootstrap.SetItemAsync(bootstrapService.BootstrapInfoWrapper.LazyGet());
            }
        }

        private static async Task SetCulture(WebAssemblyHost host)
        {
            var js = host.Services.GetRequiredService<Microsoft.JSInterop.IJSRuntime>();

            // The browser-stored culture is consulted only when UseBrowserStoredCulture is true. A
            // missing key reads as false, and then the JavaScript getter is never called.
            var result = host.Configuration.GetValue<bool>("Evberel.ApplicationModule:UseBrowserStoredCulture")
                           ? await js.InvokeAsync<string?>("blazorCulture.get")
                           : null;

            CultureInfo culture;
            // A non-null string from the browser is used as it is and is not written back. An
            // empty string is not null, so it reaches the CultureInfo constructor and yields the
            // invariant culture.
            if (result != null)
            {
                culture = new CultureInfo(result);
            }
            else
            {
                // With the flag off and Culture set to en-NZ, the result is en-NZ; with no Culture
                // key, it falls back to en-US.
                var configuredCulture = host.Configuration.GetValue<string>("Evberel.ApplicationModule:Culture");
                culture = string.IsNullOrEmpty(configuredCulture)
                    ? new CultureInfo("en-US")
                    : new CultureInfo(configuredCulture);

                // The chosen name is saved through blazorCulture.set, so with the flag on, the
                // next start reads it back. This write also happens when the flag is off,
                // replacing any stored value each time.
                await js.InvokeVoidAsync("blazorCulture.set", culture.Name);
            }

            // Both defaults are set process-wide before the host runs. Every thread that has not
            // set its own culture then formats values and picks localized resources using this
            // culture.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// Modules are added in the order shown, and the two TraderX modules come before the
        /// Evberel components module.
        /// </summary>
        private static void RegisterModules(ModuleList moduleList)
        {
            moduleList
                //* Module from TraderX
                .Add<AuthenticationClientConfigureModule>()
                //* Module from TraderX
                .Add<ContentManagementConfigureModule>()
                .Add<Evberel.Components.Client.EvberelComponentsClientConfigureModule>();
        }

        /// <summary>
        /// Registers the data-source and render property handlers along with the layout components.
        /// Each ILayoutComponent line adds one more implementation, so injecting IEnumerable of
        /// ILayoutComponent yields all of them in the order listed here, followed by the one added
        /// in Main's chain.
        /// </summary>
        private static void RegisterContentManagementServices(IServiceCollection serviceCollection)
        {
            serviceCollection
                .AddScoped<IDataSourcePropertyHandler, ProductDataSourcePropertyHandler>()
                .AddScoped<IDataSourcePropertyHandler, TabbedProductSourcePropertyHandler>()
                .AddScoped<IRenderPropertyHandler, TabbedHeroProductRenderPropertyHandler>()
                .AddScoped<ILayoutComponent, ShuttleSchedule>()
                .AddScoped<ILayoutComponent, TUICFooter>()
                .AddScoped<ILayoutComponent, TUICNavigation>()
                .AddScoped<ILayoutComponent, NavigationWeather>()
                .AddScoped<ILayoutComponent, FAQ>()
                .AddScoped<ILayoutComponent, FullWidthImageBanner>()
                .AddScoped<ILayoutComponent, HeroBanner>()
                .AddScoped<ILayoutComponent, ProductStamp>()
                .AddScoped<ILayoutComponent, ProductStampHero>()
                .AddScoped<ILayoutComponent, SecondaryHeroBanner>()
                .AddScoped<ILayoutComponent, TabbedProductSets>()
                .AddScoped<ILayoutComponent, HtmlComponent>()
                .AddScoped<ILayoutComponent, MarkdownComponent>()
                .AddScoped<ILayoutComponent, ImageComponent>()
                .AddScoped<ILayoutComponent, ImageBanner>();
        }

        /// <summary>
        /// Maps each view-model API interface to its client class. Every entry is scoped, and a
        /// type added again later in Main's chain takes over for single injections.
        /// </summary>
        private static void RegisterViewModelAPIClients(IServiceCollection serviceCollection)
        {
            serviceCollection.AddScoped<IAccountOrderApi, AccountOrderApiClient>()
            .AddScoped<IAccountPhotoApi, AccountPhotoApiClient>()
            .AddScoped<IAccountProductApi, AccountProductApiClient>()
            .AddScoped<IAccountRelationshipApi, AccountRelationshipApiClient>()
            .AddScoped<IAccountStatisticApi, AccountStatisticApiClient>()
            .AddScoped<IAccountVoucherApi, AccountVoucherApiClient>()
            .AddScoped<IAccountReservationsApi, AccountReservationsApiClient>()
            .AddScoped<IWorldlineOnlineEftposApi, WorldlineOnlineEftposPaymentApiClient>()
            .AddScoped<IAccountPaymentPlanApi, AccountPaymentPlanClient>()
            .AddScoped<IAccountWaiverApi, AccountWaiverApiClient>()
            .AddScoped<IBasketApi, BasketApiClient>()
            .AddScoped<IBillingAddressApi, BillingAddressApiClient>()
            .AddScoped<IBootstrapApi, BootstrapApiClient>()
            .AddScoped<ICheckoutGuestDetailsApi, CheckoutGuestDetailsApiClient>()
            .AddScoped<ICheckoutPaymentApi, CheckoutPaymentApiClient>()
            .AddScoped<IOrderApi, OrderApiClient>()
            .AddScoped<IClaimProfileApi, ClaimProfileApiClient>()
            .AddScoped<IEProductApi, EProductApiClient>()
            .AddScoped<IFilesApi, FilesApiClient>()
            .AddScoped<IGuestPassApi, GuestPassApiClient>()
            .AddScoped<IGuestProfileApi, GuestProfileApiClient>()
            .AddScoped<IGuestStoredValueApi, GuestStoredValueApiClient>()
            .AddScoped<IImagesManagementApi, ImagesManagementApiClient>()
            .AddScoped<ISEOApi, SEOApiClient>()
            .AddScoped<IProductPaymentPlanApi, ProductPaymentPlanApiClient>()
            .AddScoped<IGuestServicesApi, GuestServicesApiClient>()
            .AddScoped<IGuestServicesBasketTrackingApi, GuestServicesBasketTrackingApiClient>()
            .AddScoped<ISignUpSignInApi, SignUpSignInApiClient>()
            .AddScoped<ICheckoutWaiverApi, CheckoutWaiverApiClient>()
            .AddScoped<IGuestWaiverApi, GuestWaiverApiClient>()
            .AddScoped<ITieredPricingApi, TieredPricingApiClient>();
        }
    }
}
