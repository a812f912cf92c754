/*
 * Lets the user attach guests to the product selection being configured, where each guest gets its
 * own priced copy of that selection. For signed-in users, initialization loads the lead guest's
 * associates, from persisted component state or from the API, and it reads the page settings.
 * Rendering shows a GuestSelector, which is disabled while the selection is invalid or capacity
 * has run out, and then one ProductSelectionContext per guest selection. Adding, removing or
 * changing a guest builds a new collection and passes it to OnGuestProductSelectionsChanged. The
 * handlers never modify GuestProductSelections in place, so a change appears here only once the
 * parent supplies the new collection.
 */
using Blazored.SessionStorage;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

public class GuestManager : ComponentBase
{
    /// <summary>
    /// The template selection that each added guest copies. It also needs a Variant; without one,
    /// nothing renders and no guest can be added.
    /// </summary>
    [Parameter, EditorRequired] public ProductSelectionState DefaultProductSelection { get; set; } = null!;
    
    /// <summary>
    /// The current guest selections, which the parent owns. The handlers only read this collection
    /// and send replacements through the callback.
    /// </summary>
    [Parameter, EditorRequired] public IEnumerable<GuestProductSelectionState> GuestProductSelections { get; set; } = null!;

    /// <summary>
    /// Receives every replacement collection: after a guest is added, after a guest is removed, and
    /// after a guest's own selection changes.
    /// </summary>
    [Parameter, EditorRequired] public EventCallback<IEnumerable<GuestProductSelectionState>> OnGuestProductSelectionsChanged { get; set; }

    /// <summary>
    /// Associates are loaded only when this resolves to an authenticated user.
    /// </summary>
    [CascadingParameter] public Task<AuthenticationState>? ExistingCascadedAuthenticationState { get; set; }

    [Inject] private BasketService _basketService { get; set; } = null!;
    [Inject] private UserService _userService { get; set; } = null!;
    [Inject] private IGuestProfileApi _guestProfileApi { get; set; } = null!;
    /// <summary>
    /// If a value is stored under the GuestRelationships key, it is used for the associates instead
    /// of calling the API.
    /// </summary>
    [Inject] private PersistentComponentState _persistingState { get; set; } = null!;
    [Inject] private IBootstrapState _bootstrapState { get; set; } = null!;

    [Inject] private IEvberelBannerService _evberelBannerService { get; set; } = null!;

    [Inject] private IEProductApi _eProductApi { get; set; } = null!;
    [Inject] private IStringLocalizer<GuestManager> _localizer { get; set; } = null!;

    /// <summary>
    /// Wraps the price request made when a guest is added without a tiered price.
    /// </summary>
    private readonly ActivityMonitor _activityMonitor = new();

    /// <summary>
    /// Stays empty for anonymous users. GetAllGuests fills in a missing GuestReference on these
    /// objects, so the change stays on the shared instances.
    /// </summary>
    public List<SimpleGuestProfile> _friendsAndFamily = new();

    /// <summary>
    /// Set by HasRemainingCapacity when capacity is exhausted and shown in the selector's
    /// disabled-reason content.
    /// </summary>
    private string? _capacityValidationMessage;

    /// <summary>
    /// Stays null until OnInitializedAsync completes, and BuildRenderTree renders nothing while it
    /// is null.
    /// </summary>
    private ProductOverviewSettings? _settings;

    private int _backingIncrementedGuestIndex_DO_NOT_USE_DIRECTLY = 1;
    /// <summary>
    /// Every read returns the current value and then advances it, so successive guests get 1, 2, 3
    /// and so on. Read it only when a number is really used, because each extra read skips a value.
    /// </summary>
    private int incrementedGuestIndex
    {
        get
        {
            var i = _backingIncrementedGuestIndex_DO_NOT_USE_DIRECTLY;

            _backingIncrementedGuestIndex_DO_NOT_USE_DIRECTLY++;

            return i;
        }
    }

    /// <summary>
    /// A hand-written render tree. The sequence numbers are fixed constants, and they must stay
    /// unique and stable for Blazor's diffing to work.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (DefaultProductSelection?.Variant != null && _settings != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "guest-manager");
            builder.AddAttribute(2, "b-6j3zleqwcl");
            builder.OpenComponent<GuestSelector>(3);
            builder.AddAttribute(4, "Guests", GetSelectableGuests());
            builder.AddAttribute(5, "MatchesCoreProductAgeGroupsIds", GetVariantAgeGroups());
            // HasRemainingCapacity runs here, before GuestSelector executes the
            // DisabledReasonContent fragment. The capacity message it sets is therefore current
            // when that fragment renders.
            builder.AddAttribute(6, "IsDisabled", !DefaultProductSelection.IsValidForSubmission() || !HasRemainingCapacity());
            builder.AddAttribute(7, "OnGuestSelected", EventCallback.Factory.Create<GuestSelector.Guest>(this, HandleGuestSelected));
            builder.AddAttribute(8, "OnCreateGuestClicked", EventCallback.Factory.Create(this, HandleAddAnonGuest));
            builder.AddAttribute(9, "DisabledReasonContent", (RenderFragment)(reasonBuilder =>
            {
                reasonBuilder.OpenElement(10, "div");
                reasonBuilder.AddAttribute(11, "class", "d-flex flex-column");
                reasonBuilder.AddAttribute(12, "b-6j3zleqwcl");
                reasonBuilder.OpenComponent<Text>(13);
                reasonBuilder.AddAttribute(14, "DisableMargin", true);
                reasonBuilder.AddAttribute(15, "Typography", Typography.Subtitle2);
                reasonBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(17, _localizer["You must complete product selection before adding guests."].Value);
                }));
                reasonBuilder.CloseComponent();

                // Each validation error string is used as a localizer key, so an error without a
                // translation is shown as the key text.
                foreach (var reason in DefaultProductSelection.GetValidationErrors())
                {
                    reasonBuilder.OpenElement(18, "div");
                    reasonBuilder.AddAttribute(19, "b-6j3zleqwcl");
                    reasonBuilder.OpenComponent<Text>(20);
                    reasonBuilder.AddAttribute(21, "DisableMargin", true);
                    reasonBuilder.AddAttribute(22, "Typography", Typography.Body1);
                    reasonBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(24, _localizer[reason].Value);
                    }));
                    reasonBuilder.CloseComponent();
                    reasonBuilder.CloseElement();
                }

                if (!string.IsNullOrEmpty(_capacityValidationMessage))
                {
                    reasonBuilder.OpenElement(25, "div");
                    reasonBuilder.AddAttribute(26, "b-6j3zleqwcl");
                    reasonBuilder.OpenComponent<Text>(27);
                    reasonBuilder.AddAttribute(28, "DisableMargin", true);
                    reasonBuilder.AddAttribute(29, "Typography", Typography.Body1);
                    reasonBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(31, _localizer[_capacityValidationMessage!].Value);
                    }));
                    reasonBuilder.CloseComponent();
                    reasonBuilder.CloseElement();
                }

                reasonBuilder.CloseElement();
            }));
            builder.AddAttribute(32, "SelectionHeaderContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<Text>(33);
                headerBuilder.AddAttribute(34, "DisableMargin", true);
                headerBuilder.AddAttribute(35, "Typography", Typography.Subtitle2);
                headerBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    // The settings are non-null here because the outer check required them.
                    textBuilder.AddContent(37, _localizer[_settings!.GuestSelectorTitle].Value);
                }));
                headerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            if (GuestProductSelections != null)
            {
                // Sorts by GuestIndex and then reverses, so the newest guest is shown first; for
                // example, indexes 1, 2, 3 render as 3, 2, 1.
                foreach (var guestSelection in GuestProductSelections.OrderBy(x => x.GuestIndex).Reverse())
                {
                    builder.OpenComponent<ProductSelectionContext>(38);
                    builder.AddAttribute(39, "ProductSelection", guestSelection.ProductSelection);
                    builder.AddAttribute(40, "OnProductSelectionChanged", EventCallback.Factory.Create<ProductSelectionState>(this,
                        selection => HandleGuestSelectionChange(guestSelection with { ProductSelection = selection })));
                    builder.AddAttribute(41, "ChildContent", (RenderFragment)(contextBuilder =>
                    {
                        contextBuilder.OpenComponent<GuestProductSelector>(42);
                        contextBuilder.AddAttribute(43, "Guest", guestSelection.Guest);
                        contextBuilder.AddAttribute(44, "OnGuestRemoved", EventCallback.Factory.Create<SimpleGuestProfile>(this, HandleRemoveGuest));
                        contextBuilder.CloseComponent();
                    }));
                    // Keying by GuestIndex keeps each context's component instance tied to its
                    // guest when guests are reordered or removed.
                    builder.SetKey(guestSelection.GuestIndex);
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        if (ExistingCascadedAuthenticationState != null && ((await ExistingCascadedAuthenticationState)?.User.Identity?.IsAuthenticated ?? false))
        {
            // The user profile is loaded before the associates are fetched.
            await _userService.UserProfile.LazyGet();

            if (!_persistingState.TryTakeFromJson("GuestRelationships", out _friendsAndFamily))
            {
                _friendsAndFamily = await _guestProfileApi.GetAssociatesForLeadGuest();
            }

        }

        // Runs for anonymous users too; without settings, the component never renders.
        _settings = _bootstrapState?.Bootstrap.GetItem().ProductOverviewSettings;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Creates a throwaway guest with a random GUID reference, named "New" followed by the variant
    /// name. This guest is neither an associate nor a basket guest, so it exists only through its
    /// selection.
    /// </summary>
    private async Task HandleAddAnonGuest()
    {
        if (DefaultProductSelection?.Variant != null && GuestProductSelections != null)
        {
            var anonGuest = new SimpleGuestProfile
            {
                GuestReference = Guid.NewGuid().ToString(),
                FirstName = _localizer["New"],
                LastName = DefaultProductSelection.Variant.Name
            };
            await HandleAddGuestProductSelection(anonGuest);
        }



    }

    private async Task HandleGuestSelected(GuestSelector.Guest selectedGuest)
    {
        // The selector's Uid can be a CoreGuestId or a GuestReference, so both are compared. An
        // unknown Uid adds nothing.
        var matchingGuest = GetAllGuests()
            .FirstOrDefault(x => x.CoreGuestId.ToString() == selectedGuest.Uid || x.GuestReference == selectedGuest.Uid);

        if (matchingGuest != null)
        {
            await HandleAddGuestProductSelection(matchingGuest);
        }
    }

    private async Task HandleRemoveGuest(SimpleGuestProfile guest)
    {
        if (GuestProductSelections != null)
        {
            // Removes every selection whose guest has the same GuestReference. The filtered
            // sequence is passed without being materialized, so it is evaluated when the receiver
            // enumerates it.
            var newSelections = GuestProductSelections.Where(x => x.Guest.GuestReference != guest.GuestReference);


            await OnGuestProductSelectionsChanged.InvokeAsync(newSelections);
        }
    }

    private async Task HandleGuestSelectionChange(GuestProductSelectionState selection)
    {
        if (GuestProductSelections != null)
        {
            // Replaces the guest's entry by dropping the old one and appending the new one. List
            // order doesn't matter, because rendering sorts by GuestIndex.
            var newSelections = GuestProductSelections
                .Where(x => x.Guest.GuestReference != selection.Guest.GuestReference)
                .ToList();

            newSelections.Add(selection);

            await OnGuestProductSelectionsChanged.InvokeAsync(newSelections);
        }
    }

    private async Task HandleAddGuestProductSelection(SimpleGuestProfile guest)
    {
        if (DefaultProductSelection?.Variant != null && GuestProductSelections != null)
        {
            var newSelections = GuestProductSelections.ToList();

            // When capacity is exhausted, nothing is added and no callback is raised. The message
            // set during the check explains why.
            if (HasRemainingCapacity())
            {

                var price = 0.0M;




                // Stays null unless a tiered price is found, because API prices give only a total.
                decimal?  unitPrice = null;
                TieredPriceSelection? tieredSelection = null;
                if (DefaultProductSelection.Variant.IsTieredPriceProduct)
                {
                    // For variants with sub-variants, this tries the tier keyed by Variant.Id
                    // first. Otherwise, or if that key is missing, it tries Variant.CoreProductId.
                    // If both miss, the result is null and the API price is used.
                    tieredSelection =
                        (DefaultProductSelection.Variant.EProductSubVariantInfos.Any() &&
                         DefaultProductSelection.TieredPriceSelections.TryGetValue(DefaultProductSelection.Variant.Id,
                             out var subvariantSelection))
                            ? subvariantSelection
                            : (DefaultProductSelection.TieredPriceSelections.TryGetValue(DefaultProductSelection.Variant.CoreProductId,
                                out var productVariantSelection))
                                ? productVariantSelection
                                : null;
                    
                }

                if (tieredSelection != null)
                {
                    unitPrice = tieredSelection.Price.Price;
                    // For example, a tier price of 12.50 with a quantity of 2 gives a total of
                    // 25.00.
                    price = tieredSelection.Price.Price * DefaultProductSelection.Quantity;
                }
                else
                {
                    // Asks the API for the total price of this product, variant and quantity.
                    price = await _activityMonitor.RunTask(_eProductApi.GetPrice(new EProductPriceRequest
                    {
                        EProductId = DefaultProductSelection.Product.Id,
                        VariantId = DefaultProductSelection.Variant.Id,
                        Quantity = DefaultProductSelection.Quantity
                    }));

                }

                // Links the guest to an existing basket guest, matching by core id or by
                // reference. The result is null when there is no match.
                var matchingBasketGuest = _basketService.GetBasketGuests().FirstOrDefault(y => (y.Id.HasValue && y.Id.Value == guest.CoreGuestId) || y.Reference.ToString() == guest.GuestReference);

                var quantity = DefaultProductSelection.Quantity;
                
                // Each copy gets a fresh Reference so that selections stay distinct. A quantity of
                // 0 or less is stored as 1. The guest index counter advances here.
                newSelections.Add(new GuestProductSelectionState(DefaultProductSelection with { Reference = Guid.NewGuid(), TotalPrice = price, UnitPrice = unitPrice, Quantity = quantity > 1 ? quantity : 1 }, guest, incrementedGuestIndex, matchingBasketGuest?.Reference));
            
                await OnGuestProductSelectionsChanged.InvokeAsync(newSelections);
            }
        }
    }

    /// <summary>
    /// Builds the pick list. Associates come first, sorted so that unauthenticated entries (false)
    /// precede the signed-in user and then ordered by name. They are followed by basket guests that
    /// have no Id, shown as claim tickets.
    /// </summary>
    private IEnumerable<SimpleGuestProfile> GetAllGuests()
    {
        List<SimpleGuestProfile> allGuests = new();

        if (_friendsAndFamily != null)
        {
            foreach (var guest in _friendsAndFamily.OrderBy(x => x.IsAuthenticatedUser).ThenBy(x => x.FullName))
            {
                // Associates without a reference get their CoreGuestId as text, so matching and
                // exclusion by GuestReference work for them too.
                if (string.IsNullOrEmpty(guest.GuestReference))
                {
                    guest.GuestReference = guest.CoreGuestId.ToString();
                }

                allGuests.Add(guest);
            }
        }

        //Claim Tickets
        var claimTickets = _basketService.GetBasketGuests().Where(x => x.Id == null);
        if (claimTickets != null)
        {
            // Claim tickets use the basket Reference as GuestReference and the Label as the first
            // name, and their CoreGuestId is null.
            allGuests.AddRange(claimTickets.Select(x => new SimpleGuestProfile()
            {
                GuestReference = x.Reference.ToString(),
                FirstName = x.Label,
                CoreGuestId = x.Id,
                AgeGroupRules = x.AgeGroupRules
            }).ToList());
        }
        

        return allGuests;
    }

    private IEnumerable<IEnumerable<IAgeGroupRule>>? GetVariantAgeGroups()
    {
        if (DefaultProductSelection?.Variant != null)
        {
            // One rule set per age-group option of the variant; this is passed to the selector for
            // matching guests.
            return EProductVariantAgeGroupHelper.GetVariantAgeGroupRuleSets(DefaultProductSelection.Variant);
        }

        // With no variant, an empty set of rule sets is returned instead of null.
        return new List<List<AgeGroupRuleInfo>>()!;
    }

    private IEnumerable<GuestSelector.Guest> GetSelectableGuests()
    {
        var guests = GetAllGuests();

        // Hides guests who already have a selection, compared by GuestReference.
        return (GuestProductSelections != null
                ? guests.Where(x => !GuestProductSelections.Any(y => y.Guest.GuestReference == x.GuestReference))
                : guests)
            .Select(x => new GuestSelector.Guest(x));
    }

    /// <summary>
    /// Returns true when another guest may be added. As a side effect, it may set
    /// _capacityValidationMessage.
    /// </summary>
    private bool HasRemainingCapacity()
    {

        int? remainingCapacity = null;

        // A null remaining capacity means no limit applies, so it counts as available.
        Func<int?, bool> hasCapacityCheck = (remaniningCapacity) => !remaniningCapacity.HasValue || remaniningCapacity.Value > 0;

        if (DefaultProductSelection is not null)
        {
            var productId = DefaultProductSelection.Product.Id;

            // Event capacity takes priority over tier limits. With neither, remaining capacity
            // stays null and the result is true.
            if (DefaultProductSelection.EventSelections.Any())
            {
                // Counts every current guest selection against the event.
                int existingGuestSelectionCount = GuestProductSelections?.Count() ?? 0;

                // Counts basket reservations for this product whose start and end match the first
                // selected event.
                int existingProductCountMatchingEvent = 
                _basketService.GetBasketGuests()
                        .SelectMany(sml => sml.Lines)
                        .Where(w => w.EProductId == productId)
                        .SelectMany(smr => smr.Reservations)
                        .Where(w => w.StartTime == DefaultProductSelection.EventSelections.FirstOrDefault().Value.Event.StartTime &&
                        w.EndTime == DefaultProductSelection.EventSelections.FirstOrDefault().Value.Event.EndTime)
                        .Count();

                //Based off products in cart for that date
                remainingCapacity = DefaultProductSelection.EventSelections.FirstOrDefault().Value.Event.RemainingCapacity - (existingProductCountMatchingEvent + existingGuestSelectionCount);

                if (!hasCapacityCheck(remainingCapacity))
                {
                    _capacityValidationMessage = _localizer["The capacity of the {0} ({1}) has been exceeded.", 
                        DefaultProductSelection.Product.Name, DefaultProductSelection.Variant.Name];
                    if (existingProductCountMatchingEvent > 0)
                    {
                        // The basket count is appended only when the basket already holds matching
                        // items.
                        _capacityValidationMessage += _localizer[" {0} items have already been added to the cart.", existingProductCountMatchingEvent];
                    }
                }
            }
            else if (DefaultProductSelection.TieredPriceSelections.FirstOrDefault().Value?.Price is { } tieredPrice)
            {

                // Unlimited tiers leave remaining capacity null and never block.
                if (tieredPrice.Unlimited == false)
                {
                    var tiersPurchasedInCart = GuestProductSelections?.Where(g => g.ProductSelection?.TieredPriceSelections != null)
                            .SelectMany(g => g.ProductSelection.TieredPriceSelections)
                            .Select(t => t.Value.Price) ?? Enumerable.Empty<TieredPriceSummaryInfo>();

                    // Subtracts the guest selections whose tier price has the same EventId. For
                    // example, 3 remaining with 2 matching guest tiers leaves 1, so one more guest
                    // is allowed.
                    remainingCapacity = tieredPrice.Remaining - tiersPurchasedInCart.Where(t => t.EventId == tieredPrice.EventId).Count();
                }

                if (!hasCapacityCheck(remainingCapacity))
                {
                    _capacityValidationMessage = _localizer["That price is now sold out. Please make a new selection."];
                }
            }

        }

        // Uses the same null-means-unlimited rule that produced the message.
        return hasCapacityCheck(remainingCapacity);


    }
}
