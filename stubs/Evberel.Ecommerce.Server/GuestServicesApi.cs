// Stand-in for the shop's server API behind guest services (/api/ViewModel/GuestServices, GuestServicesBasketTracking): staff with the guest-services permissions search every order and basket, act on orders and edit a visitor's basket, answered from the in-memory store.
using Evberel.ApplicationModule.Shared.Security.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Server;

public static class GuestServicesApi
{
    /// <summary>
    /// The cookie the client reads to know which guest's basket it edits.
    /// </summary>
    private const string EditingCookie = "gs-basket-tracking-id";

    public static void MapGuestServicesApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel/GuestServices");

        api.MapPost("/SearchOrders", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.Read, _ => Results.Ok(store.SearchAllOrders(request))));
        // No order with that reference is an empty answer, which the page reads as none.
        api.MapGet("/Order", (string request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.View, _ => store.AnyOrder(request) is { } order ? Results.Ok(order) : Results.NoContent()));
        api.MapGet("/OrderActivities", (string orderRef, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.View, _ => Results.Ok(store.OrderActivities(orderRef))));
        api.MapGet("/GetOrderActions", (int orderId, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.View, _ => Results.Ok(store.OrderActions(orderId))));
        // Each action adds an activity to the order and answers them all.
        api.MapPost("/ResendConfirmationEmail", (int orderId, string recipientEmail, string orderRef, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.View, staff => Results.Ok(store.ResendConfirmationEmail(staff, orderRef, recipientEmail))));
        api.MapPost("/ResendReceiptEmail", (int orderId, string recipientEmail, string orderRef, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.View, staff => Results.Ok(store.ResendReceiptEmail(staff, orderRef, recipientEmail))));
        api.MapPost("/RetryOrderIntegration", (int orderId, string orderRef, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Orders.View, staff => Results.Ok(store.RetryOrderIntegration(staff, orderRef))));

        api.MapPost("/SearchGuestBaskets", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Baskets.Read, _ => Results.Ok(store.SearchBaskets(request))));
        api.MapPost("/SearchCoreGuests", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Baskets.Read, _ => Results.Ok(store.SearchGuests(request))));
        api.MapPost("/SetBasketLeadGuest", (int leadGuestId, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Baskets.Finalize, staff => store.SetLeadGuest(staff, leadGuestId) is { } basket ? Results.Ok(basket) : Results.BadRequest()));
        // The payments applied at checkout to the basket being edited (the staff browser holds the guest's visitor cookie).
        api.MapPost("/ListCurrentGuestBasketPayments", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            Staff(http, authority, Baskets.Read, _ => Results.Ok(store.CheckoutInfo(store.Basket(ShopApi.VisitorId(http))).AppliedPayments)));

        // Mail is not sent: the order emails staff resent are read here, newest first.
        app.MapGet("/mail/orders", (ShopStore store) =>
            Results.Text("Order emails the shop would have sent, newest first:\n" + string.Concat(store.OrderEmails.Reverse()
                .Select(m => $"{m.Sent:yyyy-MM-dd HH:mm:ss}  to {m.To}  order {m.OrderReference}  {(m.Kind == ActionType.ReceiptEmailSent ? "receipt" : "confirmation")}\n"))));

        var tracking = app.MapGroup("/api/ViewModel/GuestServicesBasketTracking");
        // The staff member's basket calls go to the guest's basket (through the visitor cookie) until released.
        tracking.MapPost("/InitiateEditGuestBasket", (string basketId, HttpContext http, SignInAuthority authority, ShopStore store) =>
        {
            if (authority.SignedInUser(http) is not { } staff)
                return new Response<bool>("Please sign in.");
            if (store.StartEditing(staff, ShopApi.VisitorId(http), basketId) is { } error)
                return new Response<bool>(error);
            ShopApi.SetVisitorId(http, store.EditedBy(staff).GuestVisitorId);
            http.Response.Cookies.Append(EditingCookie, basketId, new CookieOptions { Path = "/", SameSite = SameSiteMode.Lax });
            return new Response<bool>(true);
        });
        // Only staff hold a guest's basket for editing; releasing a visitor's own basket has nothing to let go.
        tracking.MapPost("/ReleaseEditGuestBasket", (HttpContext http, SignInAuthority authority, ShopStore store) =>
        {
            if (store.StopEditing(authority.SignedInUser(http)) is { } session)
            {
                ShopApi.SetVisitorId(http, session.OwnVisitorId);
                http.Response.Cookies.Delete(EditingCookie, new CookieOptions { Path = "/" });
            }
            return new Response<bool>(true);
        });
        tracking.MapPost("/CanSetLeadGuest", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            new Response<bool>(store.CanSetLeadGuest(authority.SignedInUser(http))));
    }

    private static IResult Staff(HttpContext http, SignInAuthority authority, Enum permission, Func<UserData, IResult> answer) =>
        authority.SignedInUser(http) is not { } user ? Results.Unauthorized()
        : !ShopStore.HasPermission(user, permission) ? Results.StatusCode(StatusCodes.Status403Forbidden)
        : answer(user);
}
