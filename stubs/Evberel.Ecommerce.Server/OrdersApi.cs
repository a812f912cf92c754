// Stand-in for the shop's server API behind the account's orders, reservations, products and vouchers pages (/api/ViewModel/GuestOrder, Account/Reservations, Account/Overview, AccountVoucher): answered from the in-memory store for the signed-in user.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Server;

public static class OrdersApi
{
    public static void MapOrdersApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // One page of the user's orders, newest first.
        api.MapPost("/GuestOrder/SearchOrders", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.SearchOrders(user, request)));
        api.MapGet("/GuestOrder/{locator}", (string locator, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
                store.Order(user, locator) is { } order ? Results.Ok(order) : Results.NotFound()));
        api.MapPost("/GuestOrder/GetLineReservations", (GuestLineReservationsRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
                store.LineReservations(user, request.OrderReference, request.LineId) is { } info ? Results.Ok(info) : Results.NotFound()));

        // Moves a reservation to another session; the confirmation that follows is for the same order.
        api.MapPut("/Account/Reservations/EventReservation", (EventRescheduleRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
            {
                var errors = store.MoveReservation(user, request);
                return new UpdateEventReservationResponse
                {
                    Result = errors.Count == 0 ? new UpdateEventReservationInfo { OrderId = request.OrderReference } : null,
                    Errors = errors
                };
            }));

        // One page of the products the user's orders hold, by the status filter the page applies.
        api.MapPost("/Account/Overview/Products", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.SearchGuestProducts(user, request)));

        api.MapGet("/AccountVoucher/Vouchers", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => new VouchersResponse { Result = store.Vouchers(user) }));
    }
}
