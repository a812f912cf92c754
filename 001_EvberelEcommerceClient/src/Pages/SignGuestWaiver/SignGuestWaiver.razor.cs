/*
 * A Blazor page that loads one guest waiver by the token in the query string, shows it on a guest
 * card and lets the visitor sign it in a modal. Initialization first reads the disclaimer text
 * from bootstrap info, then runs the waiver load inside an activity monitor whose Changed event
 * re-renders the page. The loaded fields (_waiverSignDetails, _waiverGuestInfo and optionally
 * _waiverSignee) are shared state, and signing depends on them being set first. When the sign-off
 * API call succeeds, the waiver is marked signed and a thank-you message is rendered. DisposeAsync
 * detaches the monitor handler that initialization attached.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using TraderX.Core.Shared.Client.StateManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SixLabors.ImageSharp;
using TraderX.Core.ContentManagement.Shared.Entities;
using TraderX.Core.ContentManagement.Shared.Components.Content;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.SEOModule.Shared.Models;
using TraderX.Core.Shared.Client;
using System.Text.Json;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Localization;
using Evberel.Ecommerce.Client.Shared.Components;

namespace Evberel.Ecommerce.Client.Pages.SignGuestWaiver
{
    /// <summary>
    /// Routed page with no markup file, so the whole UI is built by hand in BuildRenderTree and its
    /// two fragment builders.
    /// </summary>
    [SEOHint("SignGuestWaiver")]
    [Route("/sign-guest-waiver")]
    [Layout(typeof(Shared.Layouts.CheckoutLayout))]
    public class SignGuestWaiver : ComponentBase, IAsyncDisposable
    {
        [Inject] UserService _userService { get; set; }
        [Inject] IEvberelBannerService _bannerService { get; set; }
        [Inject] BootstrapService _bootstrapService { get; set; }

        [Inject] IAuthState _authState { get; set; }
        [Inject] IJSRuntime _jsRuntime { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] IEvberelModalService _evberelModalService { get; set; }
        [Inject] IGuestWaiverApi _guestWaiverApi { get; set; }
        [Inject] IStringLocalizer<SharedLocalization> _localizer { get; set; }

        /// <summary>
        /// Filled from the "token" query value. A null or empty value stops initialization with an
        /// error, and the same value is sent again with the signed waiver in SignOffWaiver.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "token")]
        public string Token { get; set; }

        /// <summary>
        /// These three stay null when the token is missing or the API call fails, which keeps the
        /// guest card from rendering.
        /// </summary>
        private WaiverGuestInfo _waiverGuestInfo;
        private WaiverSignDetails _waiverSignDetails;
        /// <summary>
        /// Set only for a signed-in user on an in-process JS runtime; otherwise null is what the
        /// sign modal receives.
        /// </summary>
        private WaiverSignee _waiverSignee;
        private bool _waiverSigned;
        /// <summary>
        /// Subscribed in OnInitializedAsync and unsubscribed in DisposeAsync, so each change it
        /// raises triggers StateHasChanged while the page is alive.
        /// </summary>
        private ActivityMonitor _activityMonitor = new ActivityMonitor();
        private string _errorMessage;
        private string _waiverDisclaimerText;
        private IList<SendGuestWaiverEmailRequest> _sendGuestWaiverEmailRequests = new List<SendGuestWaiverEmailRequest>();

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diffing can match frames between
        /// renders; renumbering or reordering them changes how updates are matched.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", "SignGuestWaiver");
            builder.CloseComponent();

            builder.OpenComponent<EvberelTitle>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(title => title.AddContent(4, _localizer["Sign Guest Waiver"].Value)));
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex-grow-1 w-100 d-flex flex-column align-items-center");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "container-md g-0");

            // The monitor is handed over together with both fragments, so the loading skeleton and
            // the loaded content are chosen from the monitor's state rather than here.
            builder.OpenComponent<ActivityStatusView>(9);
            builder.AddAttribute(10, "Monitor", (IStateMonitor)_activityMonitor);
            builder.AddAttribute(11, "SuppressReloadingState", true);
            builder.AddAttribute(12, "Loading", (RenderFragment)BuildLoadingContent);
            builder.AddAttribute(13, "Loaded", (RenderFragment)BuildLoadedContent);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildLoadingContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-4 pb-2 mb-4");
            // Five identical skeleton cards; the loop reuses sequence numbers 2 to 4 on every
            // pass, which Blazor accepts for repeated content.
            for (var i = 0; i < 5; i++)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "skeleton-container--reverse skeleton-container-border-radius");
                builder.OpenComponent<CartDetailsSkeletonCard>(4);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void BuildLoadedContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TraderLayout>(0);
            builder.AddAttribute(1, "Scope", "signguestwaiver");
            builder.CloseComponent();

            builder.OpenComponent<LoadingBar>(2);
            // IsLoading is true again while a sign-off runs through the monitor, so this bar and
            // the card's IsLoading reflect that request.
            builder.AddAttribute(3, "Loading", _activityMonitor.IsLoading);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "px-2 py-4");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "text-center mb-4");
            builder.OpenComponent<Evberel.Components.Client.Text>(8);
            builder.AddAttribute(9, "Typography", Typography.H2);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(title => title.AddContent(11, GetTitle())));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<Evberel.Components.Client.Text>(12);
            // The disclaimer goes through the "{0}" key so the configured text is inserted as an
            // argument instead of being used as a localization key.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(disclaimer => disclaimer.AddContent(14, _localizer["{0}", _waiverDisclaimerText].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            // Requires a successful load; on a token or API failure only the error warning and the
            // Home button render.
            if (_waiverGuestInfo != null && _waiverGuestInfo.Waivers != null && _waiverSignDetails != null)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "mb-4");
                builder.OpenComponent<Checkout.Components.WaiverGuestCard>(17);
                builder.AddAttribute(18, "WaiverGuestInfo", _waiverGuestInfo);
                builder.AddAttribute(19, "IsLoading", _activityMonitor.IsLoading);
                builder.AddAttribute(20, "MustBeSignedByPurchaser", true);
                builder.AddAttribute(21, "OnSignWaiverButtonPressed", EventCallback.Factory.Create<WaiverInfo>(this, ShowWaiverModal));
                builder.CloseComponent();
                builder.CloseElement();

                // Set by ShowWaiverModal after a successful sign-off; the EventCallback re-renders
                // this component when that handler completes.
                if (_waiverSigned)
                {
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "px-2 mb-4 text-center");
                    builder.OpenComponent<Evberel.Components.Client.Text>(24);
                    builder.AddAttribute(25, "Class", "evberel-text--success");
                    builder.AddAttribute(26, "ChildContent", (RenderFragment)(thanks => thanks.AddContent(27, _localizer["Thank you for signing the waiver, you may now close the browser."].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            if (_errorMessage != null)
            {
                builder.OpenComponent<NoContentWarning>(28);
                builder.AddAttribute(29, "Message", _errorMessage);
                builder.CloseComponent();
            }

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex mx-lg-0 m-4 row justify-content-lg-end");
            builder.OpenComponent<Button>(32);
            builder.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Home));
            builder.AddAttribute(34, "Variant", Variant.Primary);
            builder.AddAttribute(35, "CssClass", "col-8 col-lg-4");
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(home => home.AddContent(37, _localizer["Home"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The disclaimer is fetched before the monitor is subscribed, and Changed is attached
        /// before RunTask so the monitor's state changes during the load re-render the page.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _waiverDisclaimerText = (await _bootstrapService.BootstrapInfoWrapper.LazyGet()).WaiverSettings.WaiverDisclaimerText;

            _activityMonitor.Changed += StateHasChanged;
            await _activityMonitor.RunTask(InitializeGuestWaivers());
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fetches the waiver for Token and reshapes it into the guest-card model; any failure sets
        /// _errorMessage and opens an error banner instead of throwing.
        /// </summary>
        private async Task InitializeGuestWaivers()
        {
            if (string.IsNullOrEmpty(Token))
            {
                _errorMessage = _localizer["Waiver cannot be signed as the web token is invalid"];
                _bannerService.Open(_errorMessage, BannerVariant.Error);
                return;
            }

            var response = await _guestWaiverApi.GetGuestWaiver(Token);

            // A null response still produces a message: the "{0}" format is applied with a null
            // first error.
            if (response == null || response.Success == false)
            {
                _errorMessage = _localizer["{0}", response?.Errors?.FirstOrDefault()];
                _bannerService.Open(_errorMessage, BannerVariant.Error);
                return;
            }

            _waiverSignDetails = response.Result;

            // Wraps the single waiver as a one-item guest list so the checkout WaiverGuestCard can
            // display it, starting unsigned and set to the send-to-guest-email mode.
            _waiverGuestInfo = new WaiverGuestInfo
            {
                GuestId = _waiverSignDetails.SubjectGuestId,
                GuestName = _waiverSignDetails.SubjectFullName,
                MaskedEmail = string.Empty,
                Waivers = new List<WaiverInfo>
                {
                    new WaiverInfo
                    {
                        Id = _waiverSignDetails.Id,
                        Name = _waiverSignDetails.TemplateName,
                        Signed = false,
                        WaiverSendMode = WaiverSendMode.SendToGuestEmail,
                        WaiverEmail = _waiverSignDetails.EmailAddress,
                        ValidationErrorMessage = null,
                        PreviouslySigned = false
                    }
                }
            };

            var authToken = _authState?.Token?.GetItem();

            // The profile lookup runs only when the JS runtime is in-process (as in Blazor
            // WebAssembly) and a non-blank auth token is stored; anonymous guests sign without a
            // prefilled signee.
            if (_jsRuntime is IJSInProcessRuntime && !String.IsNullOrWhiteSpace(authToken))
            {
                var userProfile = await _userService.UserProfile.LazyGet();

                _waiverSignee = new WaiverSignee(userProfile, true);
            }
        }

        private void Home()
        {
            _navigationManager.NavigateHome();
        }

        private void Refresh()
        {
            _navigationManager.NavigateTo(_navigationManager.Uri, true);
        }

        private string GetTitle()
        {
            // With TemplateName "Waiver A" and SubjectFullName "Guest B", and the key used as its
            // own text, the title reads "Waiver A For Guest B"; before loading, the generic title
            // is used.
            return _waiverSignDetails == null ? _localizer["Sign Guest Waiver"] : _localizer["{0} For {1}", _waiverSignDetails.TemplateName, _waiverSignDetails.SubjectFullName];
        }

        /// <summary>
        /// Opens the sign modal with the loaded details and signee, sends the completed form with
        /// Token to the sign-off API, and marks the card's waiver as signed on success.
        /// </summary>
        private async Task ShowWaiverModal(WaiverInfo waiverInfo)
        {
            if (_waiverSignDetails == null)
            {
                _bannerService.Open(_localizer["Waiver cannot be signed as the ID is invalid"], BannerVariant.Error);
                return;
            }

            var modalResult = await _evberelModalService.Open(new ModalRequest(typeof(Checkout.Components.WaiverSignModal), true, true,
                new Dictionary<string, object>
                {
                    { "WaiverSignDetails", _waiverSignDetails },
                    { "WaiverSignee", _waiverSignee }
                }));

            // Cancelling, returning nothing or returning any type other than exactly
            // WaiverSignDetails (a subclass included) ends the flow silently with no banner.
            if (modalResult.Cancelled || modalResult.Result == null ||
                modalResult.Result.GetType() != typeof(WaiverSignDetails)) return;

            WaiverSignDetails waiverSignDetails = (WaiverSignDetails)modalResult.Result;

            if (waiverSignDetails == null)
            {
                _bannerService.Open(_localizer["Waiver cannot be signed, completed waiver form is invalid"], BannerVariant.Error);
                return;
            }

            // Running the call through the monitor sets IsLoading during the request, so the
            // loading bar and card show progress; the API response is passed back unchanged.
            var response = await _activityMonitor.RunTask(_guestWaiverApi.SignOffWaiver(Token, waiverSignDetails));

            // On failure the waiver stays unsigned and the first API error is appended to the
            // banner text.
            if (!response.Success)
            {
                _bannerService.Open(_localizer["Waiver failed to be signed. {0}", response.Errors.FirstOrDefault()], BannerVariant.Error);
                return;
            }

            // Updates the WaiverInfo the card passed in, then copies its flag to _waiverSigned so
            // the next render shows the thank-you text.
            waiverInfo.Signed = true;
            waiverInfo.ValidationErrorMessage = null;
            _waiverSigned = waiverInfo.Signed;
        }

        /// <summary>
        /// Removing the handler stops the monitor from calling StateHasChanged on a disposed
        /// component.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _activityMonitor.Changed -= StateHasChanged;
        }
    }
}
