/*
 * Renders the current basket's lead guest as "Purchaser" with a button that opens a guest search
 * modal to set or change it. Nothing renders during server prerendering, while guest services mode
 * is off or not yet loaded, or without basket view permission. OnInitializedAsync subscribes to
 * basket, auth and guest-services-mode changes, then loads the mode, the set permission and the
 * current name; Dispose removes the same three handlers. Loading and the modal flow both run
 * through one ActivityMonitor, whose IsLoading flag disables the buttons and shows a spinner.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.Account.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Core.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components {
    public class LeadGuest : ComponentBase, IDisposable {        
        [Parameter]
        public bool JustifyContentBetween { get; set; }
        [Parameter]
        public string Class { get; set; }
        [Parameter]
        public bool Disable { get; set; }

        [Inject]
        private WarningMessageService _warningMessageService { get; set; }
        [Inject]
        private IEvberelBannerService _bannerService { get; set; } 
        [Inject]
        private IEvberelModalService _evberelModalService { get; set; }
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }
        [Inject]
        private IAuthState _authState { get; set; }
        [Inject]
        private IEvberelState _evberelState { get; set; }
        [Inject]
        private GuestServicesService _gsService { get; set; }
        [Inject]
        private IStringLocalizer<LeadGuest> _localizer { get; set; }

        /// <summary>
        /// Shared by initialization, mode reloads and the modal flow; BuildRenderTree passes its
        /// IsLoading to each button's Disabled attribute and uses it to show the spinner.
        /// </summary>
        private ActivityMonitor _monitor = new();

        /// <summary>
        /// True only when the JS runtime is in-process (WebAssembly); it gates rendering, event
        /// subscription and the unsubscription in Dispose.
        /// </summary>
        private Boolean _isClient;
        private Boolean _canAccess;
        private GuestServicesMode _guestServicesMode;
        private String _leadGuestName;
        /// <summary>
        /// Only queried while the mode is enabled; when the mode is off the whole component renders
        /// nothing, so this value then has no effect.
        /// </summary>
        private Boolean _canSetLeadGuest;

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            if (!_isClient) return;
            // A null mode counts as disabled, and _canAccess stays false until an auth item with
            // Baskets.View has been read.
            if (_guestServicesMode?.Enabled != true || !_canAccess) return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Class);
            // Whitespace-only names count as no lead guest, so a name of "  " shows the Set
            // Purchaser button rather than an empty Purchaser label.
            if (String.IsNullOrWhiteSpace(_leadGuestName)) {
                if (!Disable && _canSetLeadGuest) {
                    builder.OpenElement(2, "div");
                    builder.AddAttribute(3, "class", "d-flex");
                    builder.OpenComponent<Button>(4);
                    builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SetLeadGuest));
                    builder.AddAttribute(6, "Variant", Variant.Primary);
                    // The button gets Disabled=true and the spinner below appears whenever the
                    // monitor reports IsLoading, including during the modal flow.
                    builder.AddAttribute(7, "Disabled", _monitor.IsLoading);
                    builder.AddAttribute(8, "CssClass", "d-flex px-2 py-1");
                    builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => {
                        content.OpenElement(10, "div");
                        content.AddAttribute(11, "class", "d-flex gap-2 align-items-center");
                        content.OpenComponent<Text>(12);
                        content.AddAttribute(13, "DisableMargin", true);
                        content.AddAttribute(14, "Typography", Typography.Button);
                        content.AddAttribute(15, "ChildContent", (RenderFragment)(label => label.AddContent(16, _localizer["Set Purchaser"].Value)));
                        content.CloseComponent();
                        if (_monitor.IsLoading) {
                            content.OpenElement(17, "div");
                            content.AddAttribute(18, "class", "spinner-border spinner-border-sm");
                            content.AddAttribute(19, "role", "status");
                            content.OpenElement(20, "span");
                            content.AddAttribute(21, "class", "visually-hidden");
                            content.AddContent(22, _localizer["Loading..."].Value);
                            content.CloseElement();
                            content.CloseElement();
                        }
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            else {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "d-flex align-items-center " + (JustifyContentBetween ? "justify-content-between" : "gap-2"));
                builder.OpenComponent<Text>(25);
                builder.AddAttribute(26, "DisableMargin", true);
                // The localized format receives the lead guest name as argument {0}.
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(label => label.AddContent(28, _localizer["Purchaser: {0}", _leadGuestName].Value)));
                builder.CloseComponent();
                if (!Disable && _canSetLeadGuest) {
                    builder.OpenComponent<Button>(29);
                    builder.AddAttribute(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SetLeadGuest));
                    builder.AddAttribute(31, "Variant", Variant.Primary);
                    builder.AddAttribute(32, "CssClass", "d-flex px-2 py-1");
                    builder.AddAttribute(33, "Disabled", _monitor.IsLoading);
                    builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => {
                        content.OpenElement(35, "div");
                        content.AddAttribute(36, "class", "d-flex gap-2 align-items-center");
                        content.OpenComponent<Text>(37);
                        content.AddAttribute(38, "Typography", Typography.Button);
                        content.AddAttribute(39, "ChildContent", (RenderFragment)(label => label.AddContent(40, _localizer["Change"].Value)));
                        content.CloseComponent();
                        if (_monitor.IsLoading) {
                            content.OpenElement(41, "div");
                            content.AddAttribute(42, "class", "spinner-border spinner-border-sm");
                            content.AddAttribute(43, "role", "status");
                            content.OpenElement(44, "span");
                            content.AddAttribute(45, "class", "visually-hidden");
                            content.AddContent(46, _localizer["Loading..."].Value);
                            content.CloseElement();
                            content.CloseElement();
                        }
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync() {
            // IJSInProcessRuntime is only available in WebAssembly; during server prerendering
            // this is false, so no handlers are attached and nothing renders.
            _isClient = _jsRuntime is IJSInProcessRuntime;
            
            if(_isClient) {
                _evberelState.Basket.Changed += OnBasketChanged;
                _authState.Auth.Changed += AuthOnChanged;
                _evberelState.GuestServicesMode.Changed += GSModeChanged;
                // The handlers are attached before the load starts, so basket, auth or mode
                // changes raised during it are handled.
                await _monitor.RunTask(Initialize());
            }
            await base.OnInitializedAsync();
        }

        async Task Initialize() {
            // Awaited first so the auth and basket items read below come from initialized state.
            await _evberelState.Initialize();
            // Called directly to set _canAccess from the auth item present now, not only on a
            // later Changed event.
            AuthOnChanged();
            // A nested RunTask inside the one started in OnInitializedAsync; CanSetLeadGuest is
            // only asked when the returned mode is enabled.
            _guestServicesMode = await _monitor.RunTask(_gsService.GetGuestServiceModeState());
            if (_guestServicesMode != null && _guestServicesMode.Enabled) {
                _canSetLeadGuest = await _monitor.RunTask(_gsService.CanSetLeadGuest());
            }
            
            var b = _evberelState?.Basket?.GetItem();
            _leadGuestName = b?.LeadGuestName;
        }

        /// <summary>
        /// An event handler, so async void; it reloads mode and permission the same way as
        /// Initialize and then calls StateHasChanged itself.
        /// </summary>
        async void GSModeChanged() {
            _guestServicesMode = await _monitor.RunTask(_gsService.GetGuestServiceModeState());
            if (_guestServicesMode != null && _guestServicesMode.Enabled) {
                _canSetLeadGuest = await _monitor.RunTask(_gsService.CanSetLeadGuest());
            }
            StateHasChanged();
        }

        void AuthOnChanged() {
            var auth = _authState?.Auth?.GetItem();
            // A null auth item leaves _canAccess at its previous value, which is false before any
            // auth has been seen.
            if (auth == null) return;
            _canAccess = auth.HasPermission(Baskets.View);
        }

        /// <summary>
        /// Only updates the field; the new name appears on the component's next render.
        /// </summary>
        void OnBasketChanged() {
            var b = _evberelState?.Basket?.GetItem();
            _leadGuestName = b?.LeadGuestName;
        }

        /// <summary>
        /// Runs the whole modal flow through _monitor, so its IsLoading covers both the open modal
        /// and the lead guest update call.
        /// </summary>
        async Task SetLeadGuest() {
            await _monitor.RunTask(OpenLeadGuestModal());
        }
        async Task OpenLeadGuestModal() {
            String removePaymentMessage = null;
            String warningTitleMessage = null;

            // Any non-null name, even an empty one, triggers the payment check; the warning is
            // filled in only if at least one current payment has type StoredValue.
            if (_leadGuestName != null) {
                var currentGuestPayments = await _gsService.ListCurrentGuestBasketPayments();
                // A null payment list makes the comparison with true fail, so no warning is shown.
                if (currentGuestPayments?.Select(p => p.PaymentType)?.Contains(PaymentType.StoredValue) == true) {
                    removePaymentMessage = _warningMessageService.GetStoredValueReversalWarningMessage();
                    warningTitleMessage = _localizer["Are you sure you wish to change the lead guest?"].Value;
                }
            }

            // WarningTitle and WarningContent stay null when there is nothing to warn about.
            var modalResult = await _evberelModalService.Open(new ModalRequest(typeof(GlobalGuestSearchModal), false, true, new () {
                {"WarningTitle", warningTitleMessage },
                {"WarningContent", removePaymentMessage },
                { "Title", _localizer["Guest Search"].Value}
            }));

            // Only a non-cancelled result of exactly ValueTuple<SimpleGuestProfile, int?> is acted
            // on, and its int? item is ignored; any other result leaves the basket unchanged.
            if (modalResult.Cancelled == false && modalResult.Result is ValueTuple<SimpleGuestProfile, int?> response) {
                var profile = response.Item1;
                
                if (profile.CoreGuestId != null) {
                    // _leadGuestName is not assigned here; it only changes through Initialize or
                    // OnBasketChanged.
                    await _gsService.SetBasketLeadGuest(profile.CoreGuestId.Value);
                }
                else {
                    _bannerService.Open(_localizer["Selected profile does not have a Core Id."], BannerVariant.Error);
                }
            }
        }

        /// <summary>
        /// Unsubscribes only when the handlers were attached, mirroring the _isClient check in
        /// OnInitializedAsync.
        /// </summary>
        public void Dispose() {
            if (_isClient) {
                _evberelState.Basket.Changed -= OnBasketChanged;
                _authState.Auth.Changed -= AuthOnChanged;
                _evberelState.GuestServicesMode.Changed -= GSModeChanged;
            }
        }
    }
}
