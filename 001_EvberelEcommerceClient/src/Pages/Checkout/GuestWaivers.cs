/*
 * Renders the checkout waiver step as a routed page whose markup is built by hand with a
 * RenderTreeBuilder. On initialization it copies the waiver wording from bootstrap settings. It
 * then loads the checkout waiver response under an activity monitor, whose Changed event
 * re-renders the page, so skeleton cards show until the load finishes. Guest cards report email
 * and signing choices through a callback that keeps one validation model per waiver id and
 * rebuilds the list of email requests. Signing through the modal feeds that same callback. Review
 * and Pay needs every model to be valid, records the requests, asks the server to revalidate, and
 * moves to payment only if checkout is allowed.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout.ValidationModels;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using TraderX.Core.Shared.Client.RenderMode;
using TraderX.Core.Shared.Client.StateManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using IAuthState=TraderX.Core.Shared.Client.StateManagement.IAuthState;
using UserService=Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services.UserService;

namespace Evberel.Ecommerce.Client.Pages.Checkout
{
    /// <summary>
    /// SEOHint carries the same "GuestWaivers" scope string that BuildRenderTree passes to
    /// SEORenderer, so the two should be changed together.
    /// </summary>
    [SEOHint("GuestWaivers")]
    [Route("/checkout/guest-waivers")]
    [Layout(typeof(CheckoutLayout))]
    public class GuestWaivers : ComponentBase, IAsyncDisposable
    {
        [Inject]
        UserService _userService { get; set; }

        [Inject]
        private GuestServicesService _gsService { get; set; }

        [Inject]
        private IRenderMode _renderMode { get; set; }

        [Inject]
        private IEvberelBannerService _bannerService { get; set; }

        [Inject]
        private BootstrapService _bootstrapService { get; set; }
        
        [Inject]
        private IAuthState _authState { get; set; }
        
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }
        
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        IEvberelModalService _evberelModalService { get; set; }
        
        [Inject]
        ICheckoutWaiverApi _checkoutWaiverApi { get; set; }

        [Inject]
        IStringLocalizer<GuestWaivers> _localizer { get; set; }

        /// <summary>
        /// Drives the switch between the Loading and Loaded fragments and the LoadingBar state;
        /// tasks started through RunTask, such as the initial load and the sign-off calls, flip its
        /// IsLoading flag.
        /// </summary>
        private ActivityMonitor _activityMonitor = new ActivityMonitor();
        /// <summary>
        /// Holds the last checkout decision; ReviewAndPay overwrites it with the server's
        /// CanCheckout before deciding whether to navigate.
        /// </summary>
        private bool _canCheckOut;
        /// <summary>
        /// Null until the initial fetch returns, and replaced as a whole by ValidateGuestWaivers,
        /// so later renders reflect the server's latest view of every waiver.
        /// </summary>
        private CheckoutWaiverResponse _checkoutWaiverResponse;
        /// <summary>
        /// Keeps at most one model per WaiverId; GuestWaiverEmailValidationModelCallback replaces
        /// an entry instead of adding a duplicate.
        /// </summary>
        private IList<GuestWaiverEmailValidationModel> _guestWaiverEmailValidationModels = new List<GuestWaiverEmailValidationModel>();
        /// <summary>
        /// Always rebuilt from the validation models in the callback and never edited on its own,
        /// so the two lists stay in step.
        /// </summary>
        private IList<SendGuestWaiverEmailRequest> _sendGuestWaiverEmailRequests = new List<SendGuestWaiverEmailRequest>();
        /// <summary>
        /// Starts true, so a page where no card has reported yet passes the validity check in
        /// ReviewAndPay.
        /// </summary>
        private bool _valid = true;
        /// <summary>
        /// Starts true and is overwritten from the server only in client render mode; it becomes
        /// false once a waiver is signed or a card reports a second time for the same waiver.
        /// </summary>
        private bool _allowToSkip = true;
        /// <summary>
        /// Set only when the in-process JS runtime is present and an auth token exists; otherwise
        /// the signing modal receives null.
        /// </summary>
        private WaiverSignee _waiverSignee;
        
        /// <summary>
        /// Wording copied from bootstrap waiver settings during initialization and shown through
        /// the localizer or as markup.
        /// </summary>
        private string _waiverDisclaimerText;
        private string _waiverSkipText;
        private string _waiverYouMustSignText;
        private string _waiverYouMaySignText;
        private string _waiverOthersMustSignText;
        private string _waiverGuestServicesInfoText;

        /// <summary>
        /// Fetched only in client render mode; in any other mode _guestModeEnabled stays false and
        /// the guest-services text and card mode stay off.
        /// </summary>
        private GuestServicesMode _guestServicesMode { get; set; }
        private bool _guestModeEnabled { get; set; }

        /// <summary>
        /// Blazor diffs renders by these sequence numbers, so each call site keeps a fixed,
        /// increasing number; gaps such as 2 or 6 are harmless, but reusing a number at a different
        /// call site would confuse the diff.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", "GuestWaivers");
            builder.CloseComponent();

            builder.OpenComponent<EvberelTitle>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titleBuilder =>
                titleBuilder.AddContent(5, _localizer["Guest Waivers"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<EvberelCheckoutLayout>(7);
            builder.AddAttribute(8, "CheckoutStep", CheckoutStep.Waivers);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                // ActivityStatusView picks the Loading or Loaded fragment from the monitor's
                // state, so both fragments are passed as method groups and built on demand.
                layoutBuilder.OpenComponent<ActivityStatusView>(10);
                layoutBuilder.AddAttribute(11, "Monitor", (IStateMonitor)_activityMonitor);
                layoutBuilder.AddAttribute(12, "SuppressReloadingState", true);
                layoutBuilder.AddAttribute(13, "Loading", (RenderFragment)BuildLoadingContent);
                layoutBuilder.AddAttribute(19, "Loaded", (RenderFragment)BuildLoadedContent);
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows five identical skeleton cards while the initial waiver load runs.
        /// </summary>
        private void BuildLoadingContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex flex-column gap-4 pb-2 mb-4");
            // The loop reuses sequence numbers 16 to 18 on every pass, which Blazor allows because
            // they come from the same code location.
            for (var i = 0; i < 5; i++)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "skeleton-container--reverse skeleton-container-border-radius");
                builder.OpenComponent<CartDetailsSkeletonCard>(18);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void BuildLoadedContent(RenderTreeBuilder builder)
        {
            // The bar stays inside the Loaded view, so later monitored calls like fetching or
            // signing a waiver show progress without falling back to the skeletons.
            builder.OpenComponent<LoadingBar>(20);
            builder.AddAttribute(21, "Loading", _activityMonitor.IsLoading);
            builder.CloseComponent();

            // The whole waiver section is left out when the response is missing or has nothing to
            // sign, but the Review and Pay button below is still rendered.
            if (_checkoutWaiverResponse is not null && _checkoutWaiverResponse.HasWaiversToSign)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "px-2");

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "text-center mb-5");
                builder.OpenComponent<Text>(26);
                builder.AddAttribute(27, "Typography", Typography.Title);
                builder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(29, _localizer["The following waivers need to be signed"].Value)));
                builder.CloseComponent();
                builder.CloseElement();

                if (_guestModeEnabled)
                {
                    builder.OpenComponent<Text>(30);
                    builder.AddAttribute(31, "Class", "mb-4");
                    builder.AddAttribute(32, "Typography", Typography.Subtitle);
                    builder.AddAttribute(33, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(34, _localizer["{0}", _waiverGuestServicesInfoText].Value)));
                    builder.CloseComponent();
                }

                builder.OpenComponent<Text>(35);
                builder.AddAttribute(36, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(37, _localizer["{0}", _waiverDisclaimerText].Value)));
                builder.CloseComponent();
                builder.CloseElement();

                // The skip area appears only when the server allows skipping; the button is also
                // disabled once _allowToSkip turns false, for example after a waiver has been
                // signed.
                if (_checkoutWaiverResponse.CanSkip)
                {
                    builder.OpenElement(38, "div");
                    builder.AddAttribute(39, "class", "d-flex justify-content-center align-items-baseline px-2 mb-5 flex-wrap gap-2");
                    builder.OpenComponent<Button>(40);
                    builder.AddAttribute(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SkipSignWaiver));
                    builder.AddAttribute(42, "Disabled", !_allowToSkip);
                    builder.AddAttribute(43, "Variant", Variant.Primary);
                    builder.AddAttribute(44, "Size", ButtonSize.Medium);
                    builder.AddAttribute(45, "ChildContent", (RenderFragment)(buttonBuilder =>
                        buttonBuilder.AddContent(46, _localizer["Skip this step"].Value)));
                    builder.CloseComponent();
                    builder.OpenComponent<Text>(48);
                    builder.AddAttribute(49, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(50, _localizer["{0}", _waiverSkipText].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // A single card for the purchaser; it gets no email callback, so it adds a
                // validation model only through a successful signing in ShowWaiverModal.
                if (_checkoutWaiverResponse.WaiverGuestMustBeSignedByPurchaser is not null)
                {
                    builder.OpenElement(51, "div");
                    builder.AddAttribute(52, "class", "mb-4");
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "px-2 mb-4");
                    builder.OpenComponent<Text>(55);
                    builder.AddAttribute(56, "Typography", Typography.Title);
                    builder.AddAttribute(57, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(58, _localizer["Waivers that you must sign"].Value)));
                    builder.CloseComponent();
                    builder.OpenComponent<Text>(60);
                    builder.AddAttribute(61, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(62, _localizer["{0}", _waiverYouMustSignText].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenComponent<WaiverGuestCard>(64);
                    builder.AddAttribute(65, "WaiverGuestInfo", _checkoutWaiverResponse.WaiverGuestMustBeSignedByPurchaser);
                    builder.AddAttribute(66, "IsLoading", _activityMonitor.IsLoading);
                    builder.AddAttribute(67, "MustBeSignedByPurchaser", true);
                    builder.AddAttribute(68, "GsModeEnabled", _guestModeEnabled);
                    builder.AddAttribute(69, "OnSignWaiverButtonPressed", EventCallback.Factory.Create<WaiverInfo>(this, ShowWaiverModal));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Each card the purchaser may sign gets both the email callback and the signing
                // callback, so it can either collect an email or open the signing modal.
                if (_checkoutWaiverResponse.WaiverGuestsCanBeSignedByPurchaser is not null && _checkoutWaiverResponse.WaiverGuestsCanBeSignedByPurchaser.Any())
                {
                    builder.OpenElement(70, "div");
                    builder.AddAttribute(71, "class", "mb-4");
                    builder.OpenElement(72, "div");
                    builder.AddAttribute(73, "class", "px-2 mb-4");
                    builder.OpenComponent<Text>(74);
                    builder.AddAttribute(75, "Typography", Typography.Title);
                    builder.AddAttribute(76, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(77, _localizer["Waivers that you may sign"].Value)));
                    builder.CloseComponent();
                    builder.OpenComponent<Text>(79);
                    builder.AddAttribute(80, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(81, _localizer["{0}", _waiverYouMaySignText].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    foreach (var waiverGuestInfo in _checkoutWaiverResponse.WaiverGuestsCanBeSignedByPurchaser)
                    {
                        builder.OpenComponent<WaiverGuestCard>(82);
                        builder.AddAttribute(83, "WaiverGuestInfo", waiverGuestInfo);
                        builder.AddAttribute(84, "IsLoading", _activityMonitor.IsLoading);
                        builder.AddAttribute(85, "GsModeEnabled", _guestModeEnabled);
                        builder.AddAttribute(86, "GuestWaiverEmailValidationModelCallBack", EventCallback.Factory.Create<GuestWaiverEmailValidationModel>(this, GuestWaiverEmailValidationModelCallback));
                        builder.AddAttribute(87, "OnSignWaiverButtonPressed", EventCallback.Factory.Create<WaiverInfo>(this, ShowWaiverModal));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }

                // Cards here get the email callback but no signing callback, because the purchaser
                // collects someone else's details instead of signing.
                if (_checkoutWaiverResponse.WaiverGuestsMustBeSignedByOthers is not null && _checkoutWaiverResponse.WaiverGuestsMustBeSignedByOthers.Any())
                {
                    builder.OpenElement(88, "div");
                    builder.AddAttribute(89, "class", "mb-4");
                    builder.OpenElement(90, "div");
                    builder.AddAttribute(91, "class", "px-2 mb-4");
                    builder.OpenComponent<Text>(92);
                    builder.AddAttribute(93, "Typography", Typography.Title);
                    builder.AddAttribute(94, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(95, _localizer["Waivers that must be signed by someone else"].Value)));
                    builder.CloseComponent();
                    builder.OpenComponent<Text>(97);
                    builder.AddAttribute(98, "ChildContent", (RenderFragment)(textBuilder =>
                        textBuilder.AddContent(99, (MarkupString)_waiverOthersMustSignText)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    foreach (var waiverGuestInfo in _checkoutWaiverResponse.WaiverGuestsMustBeSignedByOthers)
                    {
                        builder.OpenComponent<WaiverGuestCard>(100);
                        builder.AddAttribute(101, "WaiverGuestInfo", waiverGuestInfo);
                        builder.AddAttribute(102, "IsLoading", _activityMonitor.IsLoading);
                        builder.AddAttribute(103, "GsModeEnabled", _guestModeEnabled);
                        builder.AddAttribute(104, "GuestWaiverEmailValidationModelCallBack", EventCallback.Factory.Create<GuestWaiverEmailValidationModel>(this, GuestWaiverEmailValidationModelCallback));
                        builder.AddAttribute(105, "MustBeSignedByOthers", true);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
            }

            // The Review and Pay button is always rendered, including when the response is null or
            // has no waivers to sign.
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "d-flex justify-content-end");
            builder.OpenComponent<Button>(108);
            builder.AddAttribute(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReviewAndPay));
            builder.AddAttribute(110, "Variant", Variant.Primary);
            builder.AddAttribute(111, "ChildContent", (RenderFragment)(buttonBuilder =>
                buttonBuilder.AddContent(112, _localizer["Review and Pay"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The wording is copied first and the Changed handler is attached before RunTask, so the
        /// monitor's loading transitions redraw the page while the waivers load.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            _waiverDisclaimerText = bootstrapInfo.WaiverSettings.WaiverDisclaimerText;
            _waiverSkipText = bootstrapInfo.WaiverSettings.WaiverSkipText;
            _waiverYouMustSignText = bootstrapInfo.WaiverSettings.WaiverYouMustSignText;
            _waiverYouMaySignText = bootstrapInfo.WaiverSettings.WaiverYouMaySignText;
            _waiverOthersMustSignText = bootstrapInfo.WaiverSettings.WaiverOthersMustSignText;
            _waiverGuestServicesInfoText = bootstrapInfo.WaiverSettings.WaiverGuestServicesInfoText;
            _activityMonitor.Changed += StateHasChanged;
            // Awaiting here keeps the base initialization after the load, and the page shows the
            // Loading fragment until the load completes.
            await _activityMonitor.RunTask(InitializeGuestWaivers());
            await base.OnInitializedAsync();
        }

        private async Task InitializeGuestWaivers()
        {
            _checkoutWaiverResponse = await _checkoutWaiverApi.GetCheckoutWaivers();

            // Guest-services mode and the server's AllowToSkip are applied only in client render
            // mode; in other modes _allowToSkip keeps its initial true value.
            if (_renderMode.RenderMode is TraderX.Core.Shared.Client.RenderMode.RenderMode.Client)
            {
                _guestServicesMode = await _gsService.GetGuestServiceModeState();
                _guestModeEnabled = _guestServicesMode is { Enabled: true };
                _allowToSkip = _checkoutWaiverResponse.AllowToSkip;
            }
            
            // The null-conditional chain turns a missing auth state or token into null, which
            // skips the profile lookup below.
            var authToken = _authState?.Token?.GetItem();
            
            _canCheckOut = !_activityMonitor.IsLoading;

            // The user profile is loaded only when the JS runtime is in-process and the token is
            // not blank, which limits the signee lookup to that runtime.
            if (_jsRuntime is IJSInProcessRuntime && !string.IsNullOrWhiteSpace(authToken))
            {
                var user = await _userService.UserProfile.LazyGet();
                _waiverSignee = new WaiverSignee(user);
            }
        }

        /// <summary>
        /// Merges a card's report into the per-waiver list: for example, a first report for waiver
        /// 7 is added, while a second report for waiver 7 replaces the first and also turns off
        /// skipping.
        /// </summary>
        private void GuestWaiverEmailValidationModelCallback(GuestWaiverEmailValidationModel validationModel)
        {
            var emailModelForWaiver = _guestWaiverEmailValidationModels.FirstOrDefault(r => r.WaiverId == validationModel.WaiverId);

            if (emailModelForWaiver == null)
            {
                _guestWaiverEmailValidationModels.Add(validationModel);
            }
            else
            {
                _allowToSkip = false;
                _guestWaiverEmailValidationModels.Remove(emailModelForWaiver);
                _guestWaiverEmailValidationModels.Add(validationModel);
            }
            
            // All() over an empty list is true, so with no reports the page counts as valid.
            _valid = _guestWaiverEmailValidationModels.All(g => g.Valid);

            // Copies each model's fields into a fresh request list, which ReviewAndPay,
            // ValidateGuestWaivers and ShowWaiverModal then send.
            _sendGuestWaiverEmailRequests = _guestWaiverEmailValidationModels.Select(g => new SendGuestWaiverEmailRequest
            {
                WaiverId = g.WaiverId,
                GuestId = g.GuestId,
                WaiverSendMode = g.WaiverSendMode,
                WaiverEmail = g.WaiverEmail,
                Signed = g.Signed,
                SendSignedCopy = g.SendSignedCopy,
                SendSignedCopyEmail = g.SendSignedCopyEmail
            }).ToList();
        }

        /// <summary>
        /// Runs the checks in a fixed order: local validity, recording emails, then server
        /// validation; any failure shows a banner and stops before navigation.
        /// </summary>
        private async Task ReviewAndPay()
        {
            if (!_valid)
            {
                _bannerService.Open(_localizer["Please enter required fields"], BannerVariant.Danger);
                return;
            }
            
            // The current request list is sent even when it is empty, since only the local
            // validity flag is checked before this call.
            var recordWaiverEmailResponse = await _checkoutWaiverApi.RecordGuestWaiverEmails(_sendGuestWaiverEmailRequests);
            
            if (!recordWaiverEmailResponse.Success)
            {
                // Only the first server error is shown; if Errors is empty the argument is null.
                _bannerService.Open(_localizer["{0}", recordWaiverEmailResponse.Errors.FirstOrDefault()], BannerVariant.Danger);
                return;
            }
            
            // Server validation replaces the stored response and redraws, so the cards can show
            // the server's state even when navigation is refused.
            _canCheckOut = await ValidateGuestWaivers();

            if (!_canCheckOut)
            {
                _bannerService.Open(_localizer["All waivers must be signed before continuing"], BannerVariant.Danger);
                return;
            }
                
            _navigationManager.NavigateToPayment();
        }
        
        /// <summary>
        /// The guard repeats the render condition for the skip button; when the skip call fails,
        /// the page stays as it is without a banner.
        /// </summary>
        private async Task SkipSignWaiver()
        {
            if (_checkoutWaiverResponse.CanSkip is false)
                return;
            
            var response = await _checkoutWaiverApi.SkipWaivers();
            
            if (response.Success)
                _navigationManager.NavigateToPayment();
        }

        /// <summary>
        /// Detaches the handler attached in OnInitializedAsync, so the monitor no longer calls
        /// StateHasChanged on a disposed component.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _activityMonitor.Changed -= StateHasChanged;
        }
        
        /// <summary>
        /// Sends the current requests to the server, stores the returned response for rendering,
        /// and reports whether checkout may proceed.
        /// </summary>
        private async Task<bool> ValidateGuestWaivers()
        {
            _checkoutWaiverResponse = await _checkoutWaiverApi.ValidateGuestWaivers(_sendGuestWaiverEmailRequests);

            StateHasChanged();
            
            return _checkoutWaiverResponse.CanCheckout;
        }

        /// <summary>
        /// Opens the signing modal for one waiver, submits the signed form, then marks the waiver
        /// signed locally and records email requests.
        /// </summary>
        private async Task ShowWaiverModal(WaiverInfo waiverInfo)
        {
            if (waiverInfo is null)
            {
                _bannerService.Open(_localizer["Waiver cannot be signed as the ID is invalid"],
                    BannerVariant.Danger);
                return;
            }

            // The details are fetched under the monitor, so the LoadingBar and the cards'
            // IsLoading state reflect the request.
            var waiverSignDetails =
                await _activityMonitor.RunTask(_checkoutWaiverApi.GetCheckoutWaiver(waiverInfo.Id));

            var modalParameters = new Dictionary<string, object>
            {
                { nameof(WaiverSignModal.WaiverSignDetails), waiverSignDetails },
                { nameof(WaiverSignModal.WaiverSignee), _waiverSignee }
            };

            var modalRequest = new ModalRequest(typeof(WaiverSignModal), true, true, modalParameters);

            var modalResult = await _evberelModalService.Open(modalRequest);

            // Only a result whose runtime type is exactly WaiverSignDetails is accepted; a
            // cancelled modal, a null result or any other type returns without a message.
            if (modalResult.Cancelled || modalResult.Result is null ||
                modalResult.Result.GetType() != typeof(WaiverSignDetails))
                return;

            var completedWaiverDetails = (WaiverSignDetails)modalResult.Result;

            if (completedWaiverDetails is null)
            {
                _bannerService.Open(_localizer["Waiver cannot be signed completed waiver form is invalid"],
                    BannerVariant.Danger);
                return;
            }

            // The sign-off also runs under the monitor, so the page shows loading while the server
            // records the signature.
            var response = await _activityMonitor.RunTask(
                _checkoutWaiverApi.SignOffWaiver(completedWaiverDetails.Id, completedWaiverDetails));

            if (!response.Success)
            {
                _bannerService.Open(_localizer["Waiver failed to be signed. {0}", response.Errors.FirstOrDefault()],
                    BannerVariant.Danger);
                return;
            }

            // waiverInfo is the object the card received, so changing it here shows the signed
            // state on the next render.
            waiverInfo.Signed = true;
            waiverInfo.ValidationErrorMessage = null;
            // After any successful signature, skipping is turned off, which disables the Skip
            // button.
            _allowToSkip = false;
            
            // Records the signed waiver as a valid CopyOnly model; if the waiver already had a
            // model, the callback replaces it.
            GuestWaiverEmailValidationModelCallback(new GuestWaiverEmailValidationModel()
            {
                WaiverId = completedWaiverDetails.Id,
                GuestId = completedWaiverDetails.SubjectGuestId,
                WaiverSendMode = WaiverSendMode.CopyOnly,
                WaiverEmail = waiverInfo.WaiverEmail,
                Signed = true,
                Valid = true,
                SendSignedCopy = completedWaiverDetails.ShouldSendSignedCopy,
                SendSignedCopyEmail = completedWaiverDetails.SendSignedCopyEmail
            });
            
            // The rebuilt email requests are recorded right after signing rather than waiting for
            // Review and Pay; a failure only shows a banner, and the local signed state is kept.
            if (_sendGuestWaiverEmailRequests is not null && _sendGuestWaiverEmailRequests.Any())
            {
                var recordWaiverEmailResponse = await _checkoutWaiverApi.RecordGuestWaiverEmails(_sendGuestWaiverEmailRequests);

                if (!recordWaiverEmailResponse.Success)
                {
                    _bannerService.Open(_localizer["{0}", recordWaiverEmailResponse.Errors.FirstOrDefault()], BannerVariant.Danger);
                }
            }
        }
    }
}
