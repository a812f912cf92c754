// Stand-in for the shop's server API behind the account's payment pages (/api/ViewModel/StoredValue history, friends' balances and top-ups, GuestPaymentPlan): answered from the in-memory store for the signed-in user.
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Server;

public static class AccountPaymentApi
{
    public static void MapAccountPaymentApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // One page of the user's stored value history, newest first, with the balance.
        api.MapPost("/StoredValue/GetStoredValueHistoryAndBalance", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.StoredValueHistory(user, request)));

        api.MapGet("/GuestPaymentPlan/GetAllGuestPaymentPlans", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.GuestPaymentPlans(user)));
        api.MapGet("/StoredValue/AssociateStoredValueBalance/{id:int}", (int id, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
                store.AssociateBalance(user, id) is { } balance ? Results.Ok(balance) : Results.NotFound()));
        // A top-up staged for a provider to charge (CheckoutPayment/CapturePayment with StoredValueTopUp).
        api.MapPost("/StoredValue/StageTopUpOrder", (StageStoredValueRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.StageTopUp(user, request)));
        api.MapGet("/StoredValue/CheckIfOutstandingWorldlineTransaction", (string orderId, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.OutstandingWorldlineTopUp(user, orderId)));

        // Moves instalments to a new card, which the billing stand-in must accept.
        api.MapPost("/GuestPaymentPlan/ChangeCardForSelectedInstallments", (ChangeCardForSelectedInstalmentsRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.ChangeCard(user, request)));

        // Charges the card on file for the chosen instalments, one answer each.
        api.MapPost("/GuestPaymentPlan/PayInstallments", (List<int> ids, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.PayInstallments(user, ids)));
    }
}
