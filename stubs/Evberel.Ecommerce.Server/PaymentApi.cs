// Stand-in for the shop's server API behind Review & Pay and the order confirmation (/api/ViewModel/CheckoutPayment, WorldlineOnlineEftpos, StoredValue balance, Order/PlacedOrder, CheckoutGuestDetails/AssignBillingAddress): answered from the in-memory store, the providers through the billing stand-in.
using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;

namespace Evberel.Ecommerce.Server;

public static class PaymentApi
{
    public static void MapPaymentApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // Each change answers the checkout state as it now stands, with the reasons it changed nothing, if so.
        var payment = api.MapGroup("/CheckoutPayment");
        payment.MapPost("/ApplyPromoCode", (string promoCode, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.ApplyPromoCode(basket, promoCode)));
        payment.MapPost("/ChangePaymentType", (ChangePaymentTypeRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.ChangePaymentType(basket, request?.PaymentType ?? -1)));
        payment.MapPost("/PayUsingStoredValue", (PayUsingStoredValueRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, user) => store.PayUsingStoredValue(basket, user, request?.Amount ?? 0)));
        payment.MapPost("/ReverseStoredValuePayment", (ReversePaymentRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, user) => store.ReverseStoredValuePayment(basket, user, request?.PaymentId)));
        payment.MapPost("/TryPlaceOrder", (HttpContext http, SignInAuthority authority, ShopStore store) =>
        {
            var visitorId = ShopApi.VisitorId(http);
            return store.TryPlaceOrder(store.Basket(visitorId), authority.SignedInUser(http), visitorId);
        });
        payment.MapPost("/CapturePayment", (CapturePaymentRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Capture(http, authority, store, request));
        payment.MapGet("/GetTriCardDogEncryptionDetails", (ShopStore store) => store.TriCardDogEncryptionDetails());
        payment.MapGet("/ValidateCheckout", (HttpContext http, ShopStore store) =>
            new CheckoutValidationResponse { Result = store.ValidateCheckout(store.Basket(ShopApi.VisitorId(http)), null) });

        // Worldline online EFTPOS: the bank's hosted page is the billing stand-in's charge; paid, its
        // address is the confirmation; unpaid, the reason as a bad request, which the client shows.
        var worldline = api.MapGroup("/WorldlineOnlineEftpos");
        worldline.MapPost("/CreateCheckout", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            HostedPayment(http, authority, store));
        worldline.MapPost("/CreateCheckoutAnonymously", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            HostedPayment(http, authority, store));

        // The billing address given at payment: kept with the basket, and as the user's own when asked to.
        api.MapPost("/CheckoutGuestDetails/AssignBillingAddress", (GuestBillingAddressRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, user) => store.AssignBillingAddress(basket, user, request)));

        api.MapGet("/StoredValue/StoredValueBalance", (HttpContext http, SignInAuthority authority) =>
            authority.ForUser(http, user => user.StoredValueBalance));

        // The placed order, for the visitor who placed it (or the user it was placed for).
        api.MapGet("/Order/PlacedOrder/{id}", (string id, HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.PlacedOrderFor(id, ShopApi.VisitorId(http), authority.SignedInUser(http)) is { } order ? Results.Ok(order) : Results.NotFound());

        // Test only: a job test's own call that makes the billing stand-in take this holder's charges
        // (a user's email or a visitor's id). Nothing in the client calls it.
        app.MapPost("/test-only/billing/pays/{holder}", (string holder, ShopStore store) =>
        {
            store.BillingPaysFor(holder);
            return Results.NoContent();
        });
    }

    /// <summary>
    /// Charges the visitor's basket through the billing stand-in. The visitor is read once (as for
    /// TryPlaceOrder): a request without the cookie gets a new id at each read.
    /// </summary>
    private static PaymentResponse Capture(HttpContext http, SignInAuthority authority, ShopStore store, CapturePaymentRequest request)
    {
        var visitorId = ShopApi.VisitorId(http);
        return store.CapturePayment(store.Basket(visitorId), authority.SignedInUser(http), visitorId, request);
    }

    private static IResult HostedPayment(HttpContext http, SignInAuthority authority, ShopStore store)
    {
        var response = Capture(http, authority, store, new CapturePaymentRequest { PaymentType = PaymentType.WorldlineOnlineEftpos });
        return response.Success ? Results.Ok(new HostedPaymentResponse(response.Result)) : Results.Text(response.Errors.First(), statusCode: StatusCodes.Status400BadRequest);
    }

    private static CheckoutResponse Checkout(HttpContext http, SignInAuthority authority, ShopStore store, Func<VisitorBasket, UserData, List<string>> change)
    {
        var basket = store.Basket(ShopApi.VisitorId(http));
        var user = authority.SignedInUser(http);
        var errors = change(basket, user);
        return new CheckoutResponse { Result = store.CheckoutInfo(basket, user), Errors = errors };
    }
}
