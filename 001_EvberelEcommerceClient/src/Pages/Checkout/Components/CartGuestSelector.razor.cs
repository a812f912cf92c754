/*
 * Code-behind for a checkout component that offers friends-and-family profiles as guests and, on
 * every parameter update, loads age-group rules for the core products in the basket. Distinct core
 * product ids are gathered from the basket lines, and a request goes out only when some id is not
 * yet cached and no load is already running. On success the cached dictionary is replaced with the
 * API result. The selected basket guest and each profile are wrapped as GuestSelector.Guest.
 */
using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Microsoft.AspNetCore.Components;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public partial class CartGuestSelector
{
    [Parameter, EditorRequired]
    public BasketGuestInfo? SelectedGuest { get; set; }
    [Parameter, EditorRequired]
    public IEnumerable<BasketLineInfo> BasketLines { get; set; }
    [Parameter, EditorRequired]
    public IEnumerable<SimpleGuestProfile> FriendsAndFamily { get; set; } = new List<SimpleGuestProfile>();
    [Parameter, EditorRequired]
    public EventCallback<GuestSelector.Guest> OnGuestSelected { get; set; }
    [Parameter, EditorRequired]
    public EventCallback OnCreateGuestClicked { get; set; }
    [Inject]
    private CartService _cartService { get; set; }
    [Inject]
    private IEProductApi _eProductApi { get; set; }

    /// <summary>
    /// A new wrapper is built on every read, so callers never share an instance; it is null when no
    /// guest is selected.
    /// </summary>
    private GuestSelector.Guest? _selectedGuest
    {
        get
        {
            if (SelectedGuest == null)
                return null;

            return new(SelectedGuest);
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        await LoadCoreProductAgeGroupIdSetsIds();

        await base.OnParametersSetAsync();
    }

    private IEnumerable<GuestSelector.Guest> GetSelectableGuests()
    {
        return FriendsAndFamily.Select(x => new GuestSelector.Guest(x)).ToList();
    }

    /// <summary>
    /// Its IsLoading flag is read to skip a load while another is still running.
    /// </summary>
    private ActivityMonitor _loadAgeGroupIdsActivityMonitor = new ActivityMonitor();
    private Dictionary<int, IEnumerable<IAgeGroupRule>> _coreProductAgeGroupRules { get; set; } = new();
    /// <summary>
    /// With an empty basket, All returns true, so no request is made. If the call fails, the cache
    /// is left as it was, so the next parameter update tries again.
    /// </summary>
    private async Task LoadCoreProductAgeGroupIdSetsIds()
    {
        var coreProductIds = GetCoreProductIdsFromBasketLines().ToList();

        //If we don't need to load ANY data, skip early
        if (coreProductIds.All(x => _coreProductAgeGroupRules.ContainsKey(x)) == true)
            return;

        //If we already are loading data, skip early
        if (_loadAgeGroupIdsActivityMonitor.IsLoading)
            return;

        // The full id list is sent, not just the missing ids. Example: cached {1,2} and basket ids
        // {1,3} gives a request for [1,3], and the new dictionary then replaces the old one
        // instead of merging with it.
        var results = await _loadAgeGroupIdsActivityMonitor.RunTask(_eProductApi.GetAgeGroupRulesForCoreProducts(new ViewModel.Shared.Models.EProduct.EProductAgeGroupRequest()
        {
            CoreProductIds = coreProductIds
        }));

        //If unsuccessful return early
        if (!results.Success)
            return;

        //Cast IEnumerable<AgeGroupRuleInfo> to IEnumerable<IAgeGroupRule>
        _coreProductAgeGroupRules = results.Result.CoreProductAgeGroupRules.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Cast<IAgeGroupRule>());
    }

    /// <summary>
    /// A line with product components contributes each component's id and ignores its own id; a
    /// line with neither contributes nothing. Example: lines [components 5,6], [id 5] and [no id]
    /// yield {5,6}.
    /// </summary>
    private IEnumerable<int> GetCoreProductIdsFromBasketLines()
    {
        var result = new List<int>();

        foreach (var basketLine in BasketLines)
        {
            if (basketLine.ProductComponents.Any() == true)
            {
                result.AddRange(basketLine.ProductComponents.Select(x => x.CoreProductId));
            }
            else if (basketLine.CoreProductId.HasValue)
            {
                result.Add(basketLine.CoreProductId.Value);
            }
        }

        return result.Distinct();
    }
}
