/*
 * Shared client state for the store: the stored-value balance, the signed-in guest profile and its
 * related profiles, the basket, guest products, flags for anonymous purchase, guest validity and a
 * failed basket load, the guest-services mode and the product handler state. Each value is wrapped
 * in State. Initialize is asynchronous and Reset is synchronous.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.State.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.ViewModel.Shared.State;

public interface IEvberelState
{
    State<decimal> StoredValue { get; set; }

    State<SimpleGuestProfile> AuthenticatedUserProfile { get; set; }

    State<List<SimpleGuestProfile>> RelatedProfiles { get; set; }

    State<BasketInfo> Basket { get; set; }

    State<GuestProductsState> GuestProducts { get; set; }

    State<bool> AnonymousGuestPurchase { get; set; }

    State<bool> IsGuestValidState { get; set; }

    /// <summary>
    /// Held apart from Basket, so a failed load can be told from a basket value.
    /// </summary>
    State<bool> FailedToLoadBasket { get; set; }

    State<GuestServicesMode> GuestServicesMode { get; set; }
    State<ProductHandlerStateModel> ProductHandlerState { get; set; }

    Task Initialize();

    void Reset();
}
