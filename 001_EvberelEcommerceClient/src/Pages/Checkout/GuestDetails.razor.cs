/*
 * Shows the checkout step where each basket guest gets a details card, and lets the user link
 * guests to profiles, web codes or newly created guests, answer questionnaires, edit lines, and
 * then move on to payment. On init the page loads bootstrap settings and the cart inside an
 * ActivityMonitor, which switches the render between skeleton cards and the loaded content and
 * re-renders through its Changed event. Most handlers follow one pattern: run a CartService call
 * through the monitor, replace _checkoutInfo when the call returns a non-null result, refresh
 * derived state such as selectable profiles and the collapsed set, show a banner, and re-render.
 * Card instances are captured by guest reference, so the page can ask each one whether its
 * selection is complete and have it validate its answers before the Next button sends everything
 * to UpdateAndValidateCart. DisposeAsync releases the imported JS module and the monitor
 * subscription.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Account.Components;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.State;
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.Shared.Client.StateManagement;
using BootstrapInfo = Evberel.Ecommerce.ViewModel.Shared.Models.BootstrapInfo;
namespace Evberel.Ecommerce.Client.Pages.Checkout
{
    /// <summary>
    /// The component is reached at /checkout/guest-details inside CheckoutLayout, and an optional
    /// GuestReference query value picks one guest to put first and keep expanded.
    /// </summary>
    [SEOHint("GuestDetails")]
    [Layout(typeof(CheckoutLayout))]
    [Route("/checkout/guest-details")]
    public class GuestDetails : ComponentBase, IAsyncDisposable
    {
        [Inject] private BootstrapService _bootstrapService { get; set; }
        [Inject] private CheckoutStepService _checkoutStepService { get; set; }
        /// <summary>
        /// Checked for permission before payment is taken or questionnaire answers are saved, and
        /// used to release the basket when that permission is missing.
        /// </summary>
        [Inject] private GuestServicesService _gsService { get; set; }
        /// <summary>
        /// Supplies the relationship types shown in the global guest search modal.
        /// </summary>
        [Inject] private IAccountRelationshipApi _relationshipApi { get; set; }
        /// <summary>
        /// Its token is read during initialization; an empty or whitespace token counts as not
        /// signed in.
        /// </summary>
        [Inject] private IAuthState _authState { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private WarningMessageService _warningMessageService { get; set; }
        [Inject] private CookieStorageService _cookieStorageService { get; set; }
        [Inject] private IEvberelBannerService _evberelBannerService { get; set; }
        [Inject] private CartService _cartService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IEvberelModalService _evberelModalService { get; set; }
        [Inject] private IStringLocalizer<GuestDetails> _localizer { get; set; }

        /// <summary>
        /// Holds the current cart snapshot. It is null until InitializeCheckout completes and is
        /// replaced as a whole after each successful service call, so every render and helper reads
        /// the latest server state from here.
        /// </summary>
        private CheckoutInfo _checkoutInfo;
        /// <summary>
        /// Holds the page's JS module. It is only imported when the JS runtime is in-process, so it
        /// stays null otherwise and is invoked with a null-conditional call.
        /// </summary>
        private IJSInProcessObjectReference _handler;
        /// <summary>
        /// Provides RenterDetailSettings to HasCompletedRentalDetails, so it must be loaded before
        /// that method runs.
        /// </summary>
        private BootstrapInfo _bootstrap;

        /// <summary>
        /// Wraps every async cart call. Its IsLoading value picks the skeleton or loaded view,
        /// drives the loading bar and the card IsLoading flags, and disables the Next button.
        /// </summary>
        private ActivityMonitor _cartActivityMonitor = new ();
        /// <summary>
        /// Holds the errors from the last UpdateAndValidateCart call, which HasNoErrors matches
        /// against a guest reference.
        /// </summary>
        private List<CheckoutValidationError> _checkoutValidationErrors = new ();
        /// <summary>
        /// Starts as an empty array so the cards get a non-null list before the cart has loaded.
        /// </summary>
        private IList<SimpleGuestProfile> _selectableFriendsAndFamily = Array.Empty<SimpleGuestProfile>();
        /// <summary>
        /// Lists the guest references whose cards are collapsed. Add does not check for an existing
        /// entry, so one reference can appear more than once; rendering only tests Contains.
        /// </summary>
        private List<Guid> _collapsed = new ();
        /// <summary>
        /// Maps each guest reference to its rendered card. Entries are written by the component
        /// reference capture on every render and are never removed here, so readers that care about
        /// current guests filter by _guests.
        /// </summary>
        private Dictionary<Guid, GuestDetailsCard> _guestDetailsCardComponents = new ();

        /// <summary>
        /// The value is compared as a string against Guid.ToString(), which gives lowercase
        /// hyphenated text, so only a value in that exact form matches a guest in the string
        /// comparisons.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery]
        public string GuestReference { get; set; }

        /// <summary>
        /// A new list is built on every access, and an empty list is returned while no cart is
        /// loaded.
        /// </summary>
        private IEnumerable<BasketGuestInfo> _guests => _checkoutInfo?.BasketInfo.GuestInfos.ToList() ?? new List<BasketGuestInfo>();
        /// <summary>
        /// Puts the guest named by GuestReference first and keeps the others in basket order.
        /// </summary>
        private IEnumerable<BasketGuestInfo> _shownGuests
        {
            get
            {  
                if (string.IsNullOrEmpty(GuestReference))
                {
                    return _guests;
                }

                // Sorting descending on a bool puts true first, and LINQ ordering is stable. For
                // example, guests A, B, C with GuestReference equal to B's reference render as B,
                // A, C.
                var shownGuests = _guests.OrderByDescending(x => x.Reference.ToString() == GuestReference);
                return shownGuests;
            }
        }

        /// <summary>
        /// The render tree is built by hand with fixed sequence numbers, which Blazor's diffing
        /// relies on to match frames between renders. The ActivityStatusView shows the Loading
        /// fragment while the monitor is busy and the Loaded fragment afterwards.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", "GuestDetails");
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n\r\n");

            builder.OpenComponent<EvberelTitle>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(5, _localizer["Guest Details"].Value);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n\r\n");

            builder.OpenComponent<EvberelCheckoutLayout>(7);
            builder.AddAttribute(8, "CheckoutStep", CheckoutStep.Guests);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<ActivityStatusView>(10);
                layoutBuilder.AddAttribute(11, "Monitor", (IStateMonitor)_cartActivityMonitor);
                layoutBuilder.AddAttribute(12, "SuppressReloadingState", true);
                layoutBuilder.AddAttribute(13, "Loading", (RenderFragment)(loadingBuilder =>
                {
                    loadingBuilder.OpenElement(14, "div");
                    loadingBuilder.AddAttribute(15, "class", "d-flex flex-column gap-4 pb-2 mb-4");
                    // Five skeleton cards stand in for guests while the cart loads. Reusing the
                    // same sequence numbers inside a loop is allowed in a render tree.
                    for (var i = 0; i < 5; i++)
                    {
                        loadingBuilder.OpenElement(16, "div");
                        loadingBuilder.AddAttribute(17, "class", "skeleton-container--reverse skeleton-container-border-radius");
                        loadingBuilder.OpenComponent<CartDetailsSkeletonCard>(18);
                        loadingBuilder.CloseComponent();
                        loadingBuilder.CloseElement();
                    }
                    loadingBuilder.CloseElement();
                }));
                layoutBuilder.AddAttribute(19, "Loaded", (RenderFragment)BuildLoadedContent);
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the loading bar first. It then draws nothing more while no cart is loaded, an
        /// empty-cart message with a link home when the basket is empty, and otherwise the status
        /// text, one card per shown guest and the Next button.
        /// </summary>
        private void BuildLoadedContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LoadingBar>(20);
            builder.AddAttribute(21, "Loading", _cartActivityMonitor.IsLoading);
            builder.CloseComponent();

            if (_checkoutInfo == null)
            {
                return;
            }

            if (_checkoutInfo.BasketInfo.IsEmpty)
            {
                builder.OpenComponent<EmptyCart>(22);
                builder.CloseComponent();
                builder.AddMarkupContent(23, "\r\n                    ");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "d-flex my-5 justify-content-center");
                builder.OpenComponent<Button>(26);
                builder.AddAttribute(27, "Href", "/");
                builder.AddAttribute(28, "Variant", Variant.Primary);
                builder.AddAttribute(29, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(30, _localizer["Continue Shopping"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "text-center mb-5");
            builder.OpenComponent<Text>(33);
            builder.AddAttribute(34, "Typography", Typography.Subtitle1);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder =>
            {
                // Reads the card references captured on earlier renders. While none are captured,
                // All on an empty dictionary returns true, so the ready message is shown.
                if (CanCheckout())
                {
                    textBuilder.AddContent(36, _localizer["Your guests are ready to go, click next to continue"].Value);
                    return;
                }

                textBuilder.AddContent(37, _localizer["The following guests need additional information"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(38, "\r\n                    ");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "d-flex flex-column gap-4");
            // Each lambda below captures the per-iteration guest variable, so each card's
            // callbacks act on its own guest reference.
            foreach (var guest in _shownGuests)
            {
                builder.OpenComponent<GuestDetailsCard>(41);
                builder.AddAttribute(42, "IsLoading", _cartActivityMonitor.IsLoading);
                builder.AddAttribute(43, "RemoveLineCallback",
                    EventCallback.Factory.Create<BasketLineInfo>(this, OnRemoveLine));
                builder.AddAttribute(44, "ProductAnswersAndRenterDetailsUpdatedCallback",
                    EventCallback.Factory.Create<(List<GuestQuestionAnswer>, RenterDetails)>(this,
                        m => SaveQuestionnairesAnswersAndRenterDetails(guest.Reference, m.Item1, m.Item2)));
                builder.AddAttribute(45, "GuestInfo", guest);
                // Only the guest named in the query stays expanded on init; every other card may
                // collapse itself if it is already complete.
                builder.AddAttribute(46, "CollapseOnInitIfComplete", guest.Reference.ToString() != GuestReference);
                builder.AddAttribute(47, "GuestQuestionnaire",
                    _checkoutInfo.GuestQuestionnaires?.FirstOrDefault(q => q.GuestReference == guest.Reference));
                builder.AddAttribute(48, "Collapsed", _collapsed.Contains(guest.Reference));
                builder.AddAttribute(49, "CollapsedChanged",
                    EventCallback.Factory.Create<bool>(this, c => AddOrRemoveCollapsed(c, guest.Reference)));
                builder.AddAttribute(50, "WebCodeConfirmedCallback",
                    EventCallback.Factory.Create<(string, int)>(this,
                        webcode => WebCodeConfirmedCallback(guest.Reference, webcode)));
                builder.AddAttribute(51, "ProfileSelectedCallback",
                    EventCallback.Factory.Create<SimpleGuestProfile>(this,
                        profile => AssociateGuestWithProfile(guest.Reference, profile.CoreGuestId, profile.GuestReference, null)));
                builder.AddAttribute(52, "FriendsAndFamily", (IEnumerable<SimpleGuestProfile>)_selectableFriendsAndFamily);
                builder.AddAttribute(53, "CreateGuestCallback",
                    EventCallback.Factory.Create<GuestCreationRequest>(this,
                        request => CreateGuestCallback(guest.Reference, request)));
                builder.AddAttribute(54, "OnPaymentPlanRemoved",
                    EventCallback.Factory.Create<string>(this, OnPaymentPlanRemoved));
                builder.AddAttribute(55, "OnOpenSearchGuestModal",
                    EventCallback.Factory.Create(this, () => OnOpenGuestServicesGuestLookupModal(guest.Reference)));
                builder.AddAttribute(56, "OnEditFixedStartDateCallback",
                    EventCallback.Factory.Create<BasketLineInfo>(this, OnEditFixedStartDate));
                builder.AddAttribute(57, "OnEditRentalPackageCallback",
                    EventCallback.Factory.Create<(UpdateRentalPackageRequest, Dictionary<int, string>)>(this,
                        v => OnEditRentalPackage(v.Item1, v.Item2)));
                // Keying by guest reference keeps each card instance bound to its guest when
                // _shownGuests reorders, so card state does not move to another guest.
                builder.SetKey(guest.Reference);
                // Overwrites the dictionary entry on each render, so it always points at the card
                // instance that is currently live.
                builder.AddComponentReferenceCapture(58,
                    value => _guestDetailsCardComponents[guest.Reference] = (GuestDetailsCard)value);
                builder.CloseComponent();
            }

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "d-flex justify-content-end");
            builder.OpenComponent<Button>(61);
            builder.AddAttribute(62, "Disabled", _cartActivityMonitor.IsLoading);
            builder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ReviewAndPay));
            builder.AddAttribute(64, "Variant", Variant.Primary);
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(66, _cartActivityMonitor.IsLoading
                    ? _localizer["Loading..."].Value
                    : _localizer["Next"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The monitor subscription comes first, so its loading changes re-render the page while
        /// InitializeCheckout runs under RunTask and the skeleton is shown.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _cartActivityMonitor.Changed += StateHasChanged;
            CollapseAllNonReferencedGuestsIfGuestReferenceIsSet();
            
            await _cartActivityMonitor.RunTask(InitializeCheckout());
        }

        /// <summary>
        /// Adds every guest except the one named by GuestReference to the collapsed set, matching
        /// by string, and does nothing when no reference is given.
        /// </summary>
        private void CollapseAllNonReferencedGuestsIfGuestReferenceIsSet()
        {
            if (!string.IsNullOrEmpty(GuestReference))
            {
                _collapsed.AddRange(_guests.Where(x => x.Reference.ToString() != GuestReference).Select(x => x.Reference));
            }
        }

        /// <summary>
        /// Fetches the cart, only to tell the modal whether a lead guest name is set, and fetches
        /// the relationship types before opening the global guest search.
        /// </summary>
        private async Task OnOpenGuestServicesGuestLookupModal(Guid guestRef)
        {
            var cart = await _cartService.GetCart();
            var relationshipTypes = await _relationshipApi.GetRelationshipTypes();

            var result = await _evberelModalService.Open(new ModalRequest(
                typeof(GlobalGuestSearchModal),
                props: new()
                {
                    { nameof(GlobalGuestSearchModal.Title), _localizer["Guest Search"].Value },
                    { nameof(GlobalGuestSearchModal.RelationshipTypes), relationshipTypes },
                    { nameof(GlobalGuestSearchModal.IsLeadGuestPresent), !string.IsNullOrEmpty(cart?.BasketInfo.LeadGuestName) }
                }));

            // Only a result shaped as a profile with an optional relationship id is acted on. The
            // guest is then linked by CoreGuestId with no target basket reference, and any other
            // result shape is ignored.
            if (!result.Cancelled && result.Result is ValueTuple<SimpleGuestProfile, int?> profileAndRelationshipId)
            {
                await AssociateGuestWithProfile(guestRef, profileAndRelationshipId.Item1.CoreGuestId, null,
                    profileAndRelationshipId.Item2);
            }
        }

        /// <summary>
        /// Adding may create a duplicate entry, while RemoveAll clears every copy, so one expand
        /// always fully expands the card.
        /// </summary>
        private void AddOrRemoveCollapsed(bool collapsed, Guid guestId)
        {
            if (collapsed)
            {
                _collapsed.Add(guestId);
            }
            else
            {
                _collapsed.RemoveAll(c => c == guestId);
            }
        }

        /// <summary>
        /// Imports the JS module, loads bootstrap info and the cart, builds the selectable
        /// profiles, and then applies sign-in and collapse rules that depend on the loaded cart.
        /// </summary>
        private async Task InitializeCheckout()
        {
            if (_jsRuntime is IJSInProcessRuntime)
            {
                // The import happens only on an in-process runtime, so other runtimes keep
                // _handler null.
                _handler = await _jsRuntime.InvokeAsync<IJSInProcessObjectReference>("import", "./Pages/Checkout/GuestDetails.razor.js");
            }

            _bootstrap = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            
            // The token is read before the cart is fetched so it can be combined with the basket's
            // RequireLogin flag below.
            var authState = _authState?.Token?.GetItem();
            _checkoutInfo = await _cartService.GetCart();
            SetSelectableFriendsAndFamily();

            // Redirects to sign-in only on an in-process runtime, when the token is empty and the
            // basket requires login. The method keeps running after the navigation request.
            if (_jsRuntime is IJSInProcessRuntime && string.IsNullOrWhiteSpace(authState) && _checkoutInfo.BasketInfo.RequireLogin)
            {
                _navigationManager.NavigateToSignInOptions(false);
            }

            if (!string.IsNullOrEmpty(GuestReference))
            {
                // Guid.Parse throws FormatException for a GuestReference that is not a valid Guid.
                // Unlike the string checks elsewhere, this comparison is by Guid value.
                _collapsed.AddRange(_checkoutInfo.BasketInfo.GuestInfos.Where(g => g.Reference != Guid.Parse(GuestReference)).Select(r => r.Reference));
            }
        }

        /// <summary>
        /// Builds the profile list offered on every card. It holds all saved profiles plus one
        /// entry for each basket guest that has no Id but has a first or last name. For example, 3
        /// profiles and 2 such guests give 5 entries.
        /// </summary>
        private void SetSelectableFriendsAndFamily()
        {
            var unregisteredGuests = _checkoutInfo.BasketInfo.GuestInfos
                .Where(x => !x.Id.HasValue && (x.FirstName != null || x.LastName != null)).ToList();

            if (unregisteredGuests.Count == 0)
            {
                // With no unregistered guests, the field points at the cart's own AllProfiles list
                // instead of a copy.
                _selectableFriendsAndFamily = _checkoutInfo.AllProfiles;
            }
            else
            {
                // Copies the profiles first so the added entries do not change the list held by
                // _checkoutInfo.
                _selectableFriendsAndFamily = new List<SimpleGuestProfile>(_checkoutInfo.AllProfiles);
                foreach (var guest in unregisteredGuests)
                {
                    _selectableFriendsAndFamily.Add(new SimpleGuestProfile()
                    {
                        FirstName = guest.FirstName,
                        LastName = guest.LastName,
                        GuestReference = guest.Reference.ToString(),
                        AgeGroupRules = guest.AgeGroupRules,
                    });
                }
            }
        }

        /// <summary>
        /// Expects a line with a fixed start date: FixedStartDate!.Value throws when it is null.
        /// The range defaults to today through three years ahead. The modal calls
        /// ValidateFixedStartDate, which already updates _checkoutInfo, so this method only
        /// confirms and re-renders.
        /// </summary>
        private async Task OnEditFixedStartDate(BasketLineInfo request)
        {
            var modal = await _evberelModalService.Open(new ModalRequest(
                typeof(EditFixedStartDateModal),
                closeOnEscape: true,
                hideOverFlow: true,
                props: new ()
                {
                    { nameof(EditFixedStartDateModal.LineId), request.LineId },
                    { nameof(EditFixedStartDateModal.StartDate), request.FixedStartDate!.Value },
                    { nameof(EditFixedStartDateModal.MinimumStartDate), request.MinimumStartDate ?? DateTime.Today },
                    { nameof(EditFixedStartDateModal.MaximumStartDate), request.MaximumStartDate ?? DateTime.Today.AddYears(3) },
                    { nameof(EditFixedStartDateModal.ValidateStartDateFunc), (Func<UpdateFixedStartDateRequest, Task<UpdateFixedStartDateValidationResponse>>)ValidateFixedStartDate }
                }
            ));

            if (!modal.Cancelled)
            {
                // The success banner shows only when the modal hands back a valid validation
                // response.
                if (modal.Result is UpdateFixedStartDateValidationResponse response && response.IsValid)
                {
                    _evberelBannerService.Open(_localizer["Start date successfully updated."],
                        BannerVariant.Default);
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Sends the new start date to the cart and adopts the returned cart on success. On failure
        /// the errors are joined into the message; for example, errors X and Y give the localized
        /// text with "X, Y" in place of {0}.
        /// </summary>
        public async Task<UpdateFixedStartDateValidationResponse> ValidateFixedStartDate(UpdateFixedStartDateRequest request)
        {
            var response = await _cartService.UpdateStartDate(request);
            if (response.Success)
            {
                _checkoutInfo = response.Result;
            }

            var validationResponse = new UpdateFixedStartDateValidationResponse()
            {
                IsValid = response.Success,
                ValidationMessage = response.Success ? string.Empty : _localizer["Unable to change Start Date: {0}", string.Join(", ", response.Errors)]
            };

            return validationResponse;
        }

        /// <summary>
        /// Opens the rental package editor with the line's current package and options. The modal
        /// saves through SaveRentalPackage, and the banner is shown whenever the modal returns a
        /// bool value.
        /// </summary>
        private async Task OnEditRentalPackage(UpdateRentalPackageRequest request, Dictionary<int, string> rentalPackageOptions)
        {
            var modal = await _evberelModalService.Open(new ModalRequest(
                typeof(EditRentalPackageModal),
                true, 
                true,
                props: new()
                {
                    {nameof(EditRentalPackageModal.LineId), request.LineId},
                    {nameof(EditRentalPackageModal.RentalPackageId), request.RentalPackageId},
                    {nameof(EditRentalPackageModal.RentalPackageOptions), rentalPackageOptions},
                    {nameof(EditRentalPackageModal.OnSaveFunc), (Func<UpdateRentalPackageRequest, Task<bool>>)SaveRentalPackage}
                }));

            if (!modal.Cancelled)
            {
                if (modal.Result is bool _)
                {
                    _evberelBannerService.Open(_localizer["Rental package successfully updated."],
                        BannerVariant.Default);
                    StateHasChanged();
                }
            }
        }
        
        /// <summary>
        /// True only when every captured card reports a complete selection, including cards
        /// captured for guests no longer shown.
        /// </summary>
        private bool CanCheckout() => _guestDetailsCardComponents.All(x => x.Value.IsSelectionComplete());

        /// <summary>
        /// Replaces _checkoutInfo with the response's Result whatever Success is, and reports
        /// Success back to the modal.
        /// </summary>
        private async Task<bool> SaveRentalPackage(UpdateRentalPackageRequest request)
        {
            var checkoutResponse = await _cartService.UpdateRentalPackage(request);
            _checkoutInfo = checkoutResponse.Result;

            return checkoutResponse.Success;
        }

        /// <summary>
        /// Runs in this order: check payment permission, collect validated answers from every card,
        /// post them for server validation, and continue only when the server allows payment and no
        /// basket line has errors. When permission is missing, the user can instead release the
        /// basket.
        /// </summary>
        private async Task ReviewAndPay()
        {
            if (!await _gsService.CanTakeBasketPayment())
            {
                var modal = await _evberelModalService.Open(new ModalRequest(
                    typeof(ActionModal),
                    false,
                    false,
                    props: new()
                    {
                        {nameof(ActionModal.Title), _localizer["Cannot proceed to Review and Pay"].Value},
                        {nameof(ActionModal.TitleClass), "evberel-text--error"},
                        {nameof(ActionModal.Content), _localizer["You do not have permission to process payment on behalf of the guest, please release the cart back to the guest and ask them to review changes and proceed to payment."].Value},
                        {nameof(ActionModal.ActionText), _localizer["Release Cart"].Value}
                    }));

                // Releases the basket only when the modal is confirmed with a true result.
                if (!modal.Cancelled && modal.Result is bool shouldReleaseBasket)
                {
                    if (shouldReleaseBasket)
                    {
                        await _gsService.ReleaseBasket(true);
                    }
                }
            }
            else
            {
                // A null result means at least one card failed local validation. Those cards have
                // already been expanded, so the method stops before calling the server.
                var updatedDetailsAndAnswers = GetUpdatedRentalDetailsAndQuestionAnswers();
                if (updatedDetailsAndAnswers is null)
                {
                    _evberelBannerService.Open(_localizer["Please complete all guest details"], BannerVariant.Alert);
                    return;
                }
            
                // StateHasChanged follows the call so the loading state and any new errors render
                // before further modals or navigation.
                var validationInfo = await _cartActivityMonitor.RunTask(_cartService.UpdateAndValidateCart(updatedDetailsAndAnswers));
                StateHasChanged();

                // Falls back to the current cart when validation returns nothing, so the line
                // error check always has a basket to inspect.
                var basketInfo = validationInfo != null ? validationInfo.BasketInfo : _checkoutInfo.BasketInfo;

                _checkoutValidationErrors = validationInfo?.Errors ?? new List<CheckoutValidationError>();
                // This checks the lines for errors
                var hasErrorsInBasketLines =
                    basketInfo.GuestInfos.
                        SelectMany(guestInfo => guestInfo.Lines).
                        Any(line => line.Errors.Any());
                if (validationInfo is { CanContinueToPayment: true } && !hasErrorsInBasketLines)
                {
                    // The upsell modal is shown at most once while the cookie flag is set, and the
                    // flag is set whatever the user chose in the modal.
                    if (!_cookieStorageService.GetIsUpsellPresent() && _checkoutInfo.OptionalExtras.Any())
                    {
                        await UpsellExtras(_checkoutInfo.OptionalExtras);
                        _cookieStorageService.SetUpSellPresent(true);
                    }

                    await NavigateToNextStep();
                }
                else
                {
                    // Only the first validation error is shown. When it names a guest in the
                    // basket, that guest's card is expanded and the banner is prefixed with the
                    // guest's label.
                    var error = validationInfo?.Errors?.FirstOrDefault();
                    if (error != null)
                    {
                        var erroredGuestInfo =
                            basketInfo.GuestInfos.FirstOrDefault(g => g.Reference == error?.GuestReference);
                        if (erroredGuestInfo != null)
                        {
                            AddOrRemoveCollapsed(false, erroredGuestInfo.Reference);
                            _evberelBannerService.Open(string.Concat(erroredGuestInfo.Label, ": ", error.Error),
                                BannerVariant.Alert);
                        }
                        else
                        {
                            _evberelBannerService.Open(error.Error, BannerVariant.Alert);
                        }
                    }
                    else
                    {
                        _evberelBannerService.Open(_localizer["One or more items in your cart has an error, please review and try again."], BannerVariant.Alert);
                    }
                }
            }
        }

        /// <summary>
        /// A target reference string that is null or not a valid Guid becomes null. A null result
        /// from the cart leaves the page unchanged with no banner. Otherwise the profiles are
        /// rebuilt, because linking can change which guests count as unregistered, the card may
        /// collapse, and the banner wording depends on whether this guest's questionnaire is still
        /// fully valid.
        /// </summary>
        private async Task AssociateGuestWithProfile(Guid sourceGuestReference, int? profileId, string targetGuestReferenceString, int? relationshipId)
        {
            Guid? targetGuestReference = 
                targetGuestReferenceString != null && Guid.TryParse(targetGuestReferenceString, out var parsedGuestId) 
                    ? parsedGuestId
                    : null;
            
            var checkoutInfo = await _cartActivityMonitor.RunTask(_cartService.AssociateGuestWithProfile(sourceGuestReference, profileId, targetGuestReference, relationshipId));
            if (checkoutInfo == null) { return; }
            _checkoutInfo = checkoutInfo;
            SetSelectableFriendsAndFamily();
            CollapseIfSelectionComplete(sourceGuestReference);
            
            if (HasCompletedAllQuestionnaires(sourceGuestReference))
            {
                _evberelBannerService.Open(_localizer["The guest has been added to the product."], BannerVariant.Default);
            }
            else
            {
                _evberelBannerService.Open(_localizer["The guest has been added to the product. Please verify that all answers to questions are still valid."], BannerVariant.Default);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Builds the removal warning from the line. The add-on text is included only for
        /// guest-required lines that have add-ons, and the reservation flag is set for lines that
        /// are not tiered-price and have reservations. The page re-renders whether or not the user
        /// confirms.
        /// </summary>
        private async Task OnRemoveLine(BasketLineInfo line)
        {
            var addonContent = string.Empty;
            if (line is GuestRequiredProductLineInfo { AddOns: { Count:>0 } })
            {
                addonContent = _warningMessageService.GetAddonWarningBody();
            }

            var deleteWarningMessage = _warningMessageService.GetProductRemovalWarningHeader(line, !line.IsTieredPriceProduct && line.Reservations.Any());
            var deleteWarningBody = _warningMessageService.GetProductRemovalWarningBody(line, !line.IsTieredPriceProduct && line.Reservations.Any());

            if (await ShouldDelete(deleteWarningMessage, deleteWarningBody, addonContent))
            {
                var checkoutInfo = await _cartActivityMonitor.RunTask(_cartService.DeleteLine(line.LineId));
                if (checkoutInfo != null)
                {
                    _checkoutInfo = checkoutInfo;
                }
            }
            
            StateHasChanged();
        }

        /// <summary>
        /// Removes the payment plan only after confirmation. No explicit StateHasChanged is needed,
        /// because an EventCallback created with this component as receiver re-renders it when the
        /// handler completes.
        /// </summary>
        private async Task OnPaymentPlanRemoved(string lineId)
        {
            if (await ShouldDelete(_localizer["Remove Payment Plan"], _localizer["Are you sure you want to remove this payment plan?"]))
            {
                var checkoutInfo = await _cartActivityMonitor.RunTask(_cartService.RemovePaymentPlan(lineId));
                if (checkoutInfo != null)
                {
                    _checkoutInfo = checkoutInfo;
                    _evberelBannerService.Open(new BannerRequest(_localizer["Successfully Removed Payment Plan"]));
                }
            }
        }
        
        /// <summary>
        /// Returns true only when the modal is not cancelled and returns true. The cast runs only
        /// after the cancel check and throws if the modal returns a non-bool result.
        /// </summary>
        private async Task<bool> ShouldDelete(string title, string message, string addonContent = null)
        {
            var modal = await _evberelModalService.Open(new ModalRequest(
                typeof(ActionModal),
                props: new()
                {
                    { nameof(ActionModal.Title), title },
                    { nameof(ActionModal.Content), message },
                    { nameof(ActionModal.AddonContent), addonContent }
                }));

            return !modal.Cancelled && (bool)modal.Result;
        }

        /// <summary>
        /// Acts only on a non-empty List&lt;EProductExtra&gt; result. The first re-render reflects
        /// the modal closing, and the second shows the loading state ending; the cart is replaced
        /// and a banner shown only when adding extras returns a cart.
        /// </summary>
        private async Task<bool> UpsellExtras(List<EProductExtraResponse> extras)
        {
            var modal = await _evberelModalService.Open(new ModalRequest(
                typeof(UpsellExtrasModal),
                true,
                true,
                props: new()
                {
                    { nameof(UpsellExtrasModal.Extras), extras },
                    { nameof(UpsellExtrasModal.CurrentExtras), _checkoutInfo.BasketInfo.ExtrasInfo }
                }));
            if (!modal.Cancelled && modal.Result is List<EProductExtra> extrasToAdd && extrasToAdd.Any())
            {
                StateHasChanged();

                var result = await _cartActivityMonitor.RunTask(_cartService.AddExtrasToBasket(extrasToAdd));
                StateHasChanged();

                if (result != null)
                {
                    _checkoutInfo = result;
                    _evberelBannerService.Open(_localizer["Your cart has been updated successfully."], BannerVariant.Default);
                }
            }

            return false;
        }
        
        /// <summary>
        /// Saving is gated on permission to answer guest questions. When allowed, a returned cart
        /// replaces _checkoutInfo, and the page scrolls to the element with id "g" plus the guest
        /// reference whenever a captured card exists for that guest. The saved banner is shown even
        /// when the service returns null.
        /// </summary>
        private async Task SaveQuestionnairesAnswersAndRenterDetails(Guid guestReference, List<GuestQuestionAnswer> answers, RenterDetails renterDetails)
        {
            var authorizationCheck = await _gsService.CanAnswerGuestQuestions();

            if (authorizationCheck)
            {
                var checkout = await _cartActivityMonitor.RunTask(_cartService.SaveQuestionnairesAnswersAndRenterDetails(guestReference, answers, renterDetails));
                
                if (checkout != null)
                {
                    _checkoutInfo = checkout;
                    if (CollapseIfSelectionComplete(guestReference, false))
                    {
                        _handler?.InvokeVoid("scrollIntoView", $"#g{guestReference}");
                    }
                }
                
                _evberelBannerService.Open(
                    new BannerRequest(_localizer["Guest details successfully saved", BannerVariant.Default],
                        BannerVariant.Default, 3000));
                StateHasChanged();
            }
            else
            {
                // Without permission, a modal offers to release the basket, and a true result
                // releases it.
                var exitResult =
                    await _evberelModalService.Open(new ModalRequest(
                        typeof(ActionModal), 
                        props: new()
                        {
                            {nameof(ActionModal.Title), _localizer["Cannot Save Guest Questions"].Value },
                            {nameof(ActionModal.TitleClass), "evberel-text--error" },
                            {nameof(ActionModal.Content), _localizer["You do not have permission to answer questions on behalf of the guest, please release the cart back to the guest and ask them to review changes and proceed to payment."].Value },
                            {nameof(ActionModal.ActionText), _localizer["Release Cart"].Value }
                        }
                    ));
                
                if (!exitResult.Cancelled)
                {
                    if (exitResult.Result is bool shouldReleaseBasket)
                    {
                        if (shouldReleaseBasket)
                        {
                            await _gsService.ReleaseBasket(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links the guest by web code and relationship id, then follows the same refresh, collapse
        /// and banner steps as AssociateGuestWithProfile. A null result leaves the page unchanged.
        /// </summary>
        private async Task WebCodeConfirmedCallback(Guid guestReference, (string webcode, int relationshipId) webcodeConfirmed)
        {
            var checkout =
                await _cartActivityMonitor.RunTask(_cartService.AssociateGuestWithWebCode(guestReference,
                    webcodeConfirmed.webcode, webcodeConfirmed.relationshipId));
            if (checkout == null)
            {
                return;
            }

            _checkoutInfo = checkout;
            SetSelectableFriendsAndFamily();
            CollapseIfSelectionComplete(guestReference);
            
            if (HasCompletedAllQuestionnaires(guestReference))
            {
                _evberelBannerService.Open(_localizer["The guest has been added to the product."], BannerVariant.Default);
            }
            else
            {
                _evberelBannerService.Open(_localizer["The guest has been added to the product. Please verify that all answers to questions are still valid."], BannerVariant.Default);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Links the guest to a newly created guest and then follows the same refresh, collapse and
        /// banner steps as the other linking handlers. A null result leaves the page unchanged.
        /// </summary>
        private async Task CreateGuestCallback(Guid guestReference, GuestCreationRequest guestCreationRequest)
        {
            var checkout =
                await _cartActivityMonitor.RunTask(_cartService.AssociateGuestWithCreated(guestReference, guestCreationRequest));
            if (checkout == null)
            {
                return;
            }

            _checkoutInfo = checkout;
            SetSelectableFriendsAndFamily();
            CollapseIfSelectionComplete(guestReference);

            if (HasCompletedAllQuestionnaires(guestReference))
            {
                _evberelBannerService.Open(_localizer["The guest has been added to the product."], BannerVariant.Default);
            }
            else
            {
                _evberelBannerService.Open(_localizer["The guest has been added to the product. Please verify that all answers to questions are still valid."], BannerVariant.Default);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Collapses the guest's card when that card reports a complete selection. It returns true
        /// whenever a non-null card is captured for a guest still in the cart, even if the card did
        /// not collapse, and false when the guest or its card is missing.
        /// </summary>
        private bool CollapseIfSelectionComplete(Guid guestReference, bool shouldNotCollapseIfHasRentalProducts = true)
        {
            var guest = _guests.FirstOrDefault(g => g.Reference == guestReference);
            if (guest == null)
            {
                return false;
            }

            if (_guestDetailsCardComponents.ContainsKey(guest.Reference))
            {
                var componentGuestDetailsCard = _guestDetailsCardComponents[guest.Reference];

                if (componentGuestDetailsCard != null)
                {
                    if (componentGuestDetailsCard.IsSelectionComplete())
                    {
                        AddOrRemoveCollapsed(true, guestReference);
                    }

                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Returns true when the guest has no questionnaire or no questions. Otherwise every shown
        /// question must be optional or answered and must pass its own validation, while hidden
        /// questions always pass. For example, one shown, required and unanswered question makes
        /// the result false.
        /// </summary>
        private bool HasCompletedAllQuestionnaires(Guid guestReference)
        {
            var guestQuestionnaire = _checkoutInfo.GuestQuestionnaires?
                .FirstOrDefault(g => g.GuestReference == guestReference);

            if (guestQuestionnaire != null && guestQuestionnaire.ProductQuestions.Any())
            {
                return guestQuestionnaire.ProductQuestions.MapToQuestionModels()
                    .All(q => q.ShouldShow ? ((!q.Required || q.HasValue()) && q.ValidateQuestion().IsValid) : true);
            }
            
            return true;
        }

        /// <summary>
        /// Returns true when the guest is not in the cart or needs no renter details. Otherwise it
        /// runs DataAnnotations validation over the renter details, using the bootstrap settings,
        /// and returns that outcome.
        /// </summary>
        private bool HasCompletedRentalDetails(Guid guestReference)
        {
            var guestInfo = _checkoutInfo.BasketInfo.GuestInfos.FirstOrDefault(g =>
                g.Reference == guestReference);
            
            if (guestInfo != null)
            {
                if (!guestInfo.RequiresRenterDetails)
                {
                    return true;
                }
                
                var editContext = new EditContext(new RenterDetailsValidationModel(_bootstrap.RenterDetailSettings, guestInfo.RenterDetails));
                editContext.EnableDataAnnotationsValidation();

                return editContext.Validate();
            }

            return true;
        }

        /// <summary>
        /// Returns true only when none of the guest's basket lines has errors and no stored
        /// validation error names this guest. A guest missing from the cart passes the line check.
        /// </summary>
        private bool HasNoErrors(Guid guestReference)
        {
            var guestInfoRentalLinesHaveNoErrors = true;
            var guestInfoHasNoErrors = true;
            var guestInfo = _checkoutInfo.BasketInfo.GuestInfos.FirstOrDefault(g => g.Reference == guestReference);
            
            if (guestInfo != null)
            {
                guestInfoRentalLinesHaveNoErrors = guestInfo.Lines.All(l => !l.Errors.Any());
            }

            if (_checkoutValidationErrors != null)
            {
                guestInfoHasNoErrors = !_checkoutValidationErrors.Any(e => e.GuestReference.HasValue && e.GuestReference.Value == guestReference);
            }
            
            return guestInfoRentalLinesHaveNoErrors && guestInfoHasNoErrors;
        }

        /// <summary>
        /// Has each card belonging to a current guest validate itself and collect its answers and
        /// renter details. Cards for guests no longer in the cart are skipped. When there are no
        /// cards, the result is an empty list rather than null, so ReviewAndPay still posts to the
        /// server.
        /// </summary>
        private List<UpdateEProductAnswerAndRenterDetails> GetUpdatedRentalDetailsAndQuestionAnswers()
        {
            var updatedDetails = new List<UpdateEProductAnswerAndRenterDetails>();
            var guestValidationFailure = false;

            if (_guestDetailsCardComponents != null && _guestDetailsCardComponents.Any())
            {
                foreach (var guestDetails in _guestDetailsCardComponents.Where(c => _guests.Select(g => g.Reference).Contains(c.Key)))
                {
                    guestDetails.Value.ValidateGuestAnswersAndRenterDetails(
                        out var meetsValidationRequirements, out var answers, out var renterDetails);
                    if (meetsValidationRequirements)
                    {
                        updatedDetails.Add(new UpdateEProductAnswerAndRenterDetails()
                        {
                            GuestReference = guestDetails.Key, Answers = answers,
                            RenterDetails = renterDetails
                        });
                    }
                    else
                    {
                        guestValidationFailure = true;
                        // A failing card is removed from the collapsed set so its problems are
                        // visible. The loop continues, so every failing card is expanded in one
                        // pass.
                        _collapsed.Remove(guestDetails.Key);
                    }
                }
            }

            // If a guest fails validation then we need to return null so that UI issues are displayed to the user
            if (guestValidationFailure)
            {
                return null;
            }

            return updatedDetails;
        }

        /// <summary>
        /// Navigates to the URL that CheckoutStepService returns for the Guests step.
        /// </summary>
        private async Task NavigateToNextStep()
        {
            var guestUrl = await _checkoutStepService.GetCheckoutStepUrl(CheckoutStep.Guests);
            _navigationManager.NavigateTo(guestUrl);
        }

        /// <summary>
        /// Disposes the JS module only when it was imported, and unsubscribes so the monitor no
        /// longer calls StateHasChanged on this component once it is gone.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_handler != null)
            {
                await _handler.DisposeAsync();
            }
            _cartActivityMonitor.Changed -= StateHasChanged;
        }
    }
}
