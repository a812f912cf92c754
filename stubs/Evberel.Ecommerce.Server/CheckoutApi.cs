// Stand-in for the shop's server API behind the product page, the basket slide-out and checkout up to payment (/api/ViewModel/CheckoutGuestDetails, Basket edits, CheckoutWaiver, PaymentPlan, TieredPricing, GuestServicesBasketTracking, age groups, the buyer's friends and family): answered from the in-memory store.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.EExtra;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;

namespace Evberel.Ecommerce.Server;

public static class CheckoutApi
{
    public static void MapCheckoutApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // The checkout state of the visitor's basket, for the signed-in user if any; each change
        // answers it as it now stands, with the reasons it changed nothing, if so.
        var checkout = api.MapGroup("/CheckoutGuestDetails");
        checkout.MapGet("/CheckoutInfo", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (_, _) => new()));
        checkout.MapPost("/UpdateStartDate", (UpdateFixedStartDateRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.UpdateStartDate(basket, request)));
        checkout.MapPost("/UpdateRentalPackage", (UpdateRentalPackageRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.UpdateRentalPackage(basket, request)));
        checkout.MapPost("/AddManyExtrasToBasket", (List<AddExtrasRequest> request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.AddExtras(basket, request)));
        checkout.MapPost("/DeleteGuest", (DeleteGuestRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.DeleteGuest(basket, request?.GuestReference ?? Guid.Empty)));
        checkout.MapDelete("/ProductLine", (string lineId, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.DeleteLines(basket, new[] { lineId })));
        checkout.MapDelete("/ProductPaymentPlan", (string lineId, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.DeletePaymentPlan(basket, lineId)));
        // Who a basket guest is: one of the user's profiles, a guest found by web code, or a new guest.
        checkout.MapPost("/AssociateGuestWithProfile", (AssociateGuestWithProfileRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, user) => store.AssociateGuestWithProfile(basket, user, request)));
        checkout.MapPost("/AssociateGuestWithWebCode", (AssociateGuestWithWebCodeRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, user) => store.AssociateGuestWithWebCode(basket, user, request)));
        checkout.MapPost("/NewGuests", (List<GuestCreationRequest> request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.CreateNewGuests(basket, request)));
        checkout.MapPost("/SubmitAnswersAndRenterDetails", (UpdateEProductAnswerAndRenterDetails request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            Checkout(http, authority, store, (basket, _) => store.SaveAnswers(basket, request)));
        // Review & Pay on the guest details: keeps every guest's answers and says what stops payment.
        checkout.MapPost("/SaveCartAndValidateCheckout", (List<UpdateEProductAnswerAndRenterDetails> request, HttpContext http, ShopStore store) =>
            new CheckoutValidationResponse { Result = store.ValidateCheckout(store.Basket(ShopApi.VisitorId(http)), request) });

        // The slide-out's line edits answer the basket.
        api.MapPost("/Basket/UpdateStartDate", (UpdateFixedStartDateRequest request, HttpContext http, ShopStore store) =>
            Basket(http, store, basket => store.UpdateStartDate(basket, request)));
        api.MapPost("/Basket/UpdateRentalPackage", (UpdateRentalPackageRequest request, HttpContext http, ShopStore store) =>
            Basket(http, store, basket => store.UpdateRentalPackage(basket, request)));

        // The waivers the basket's guests need; signing one is CheckoutWaiver/{id}/Sign (AccountApi).
        var waivers = api.MapGroup("/CheckoutWaiver");
        waivers.MapGet("/CheckoutWaivers", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.CheckoutWaivers(store.Basket(ShopApi.VisitorId(http)), authority.SignedInUser(http)));
        waivers.MapPut("/RecordGuestWaiverEmails", (List<SendGuestWaiverEmailRequest> request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.RecordGuestWaiverEmails(store.Basket(ShopApi.VisitorId(http)), authority.SignedInUser(http), request) is { Count: > 0 } errors
                ? new Response<bool>(errors) : new Response<bool>(true));
        waivers.MapPost("/ValidateGuestWaivers", (List<SendGuestWaiverEmailRequest> request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.CheckoutWaivers(store.Basket(ShopApi.VisitorId(http)), authority.SignedInUser(http), request ?? new()));
        waivers.MapPost("/SkipWaivers", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.SkipWaivers(store.Basket(ShopApi.VisitorId(http)), authority.SignedInUser(http)));

        // The age groups each core product is for, which the guest details match guests against.
        api.MapPost("/EProduct/GetAgeGroupIdsForCoreProducts", (EProductAgeGroupRequest request, ShopStore store) =>
            new Response<EProductAgeGroupResponse>(store.AgeGroupRules(request?.CoreProductIds)));
        // The profiles the signed-in user buys for: their own and their friends and family.
        api.MapGet("/Profile/AssociatesForLeadGuest", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.ProfilesFor(user)));

        // The plans offered for a line: none unless the variant is available on a payment plan.
        api.MapPost("/PaymentPlan/GetProductPaymentPlans", (ProductPaymentPlansRequest request, ShopStore store) =>
            new Response<List<PaymentPlanResponse>>(store.PaymentPlans(request.ProductId, request.VariantId, request.LineAmount)));
        api.MapPost("/PaymentPlan/GetProductPaymentPlan", (ProductPaymentPlanRequest request, ShopStore store) =>
            store.PaymentPlans(request.ProductId, request.VariantId, request.LineAmount).FirstOrDefault(p => p.PaymentPlanId == request.PaymentPlanId) is { } plan
                ? new Response<PaymentPlanResponse>(plan)
                : new Response<PaymentPlanResponse>("That payment plan is not offered for this product."));

        // The sub-variants' tier prices on their sessions, with the places left.
        api.MapPost("/TieredPricing/GetLowestPricesForProducts", (List<int> coreProductIds, ShopStore store) => store.LowestTierPrices(coreProductIds));
        api.MapPost("/TieredPricing/GetPricesForProductsWithinDateRange", (TieredPriceRequest request, ShopStore store) =>
            store.TierPrices(request?.CoreProductIds, request?.StartDate, request?.EndDate));

        // The staff member assisting with a basket, if any; a visitor's own basket has none, which is an empty answer.
        api.MapGet("/GuestServicesBasketTracking/ActiveOperatorByOrderReference", (string orderReference, ShopStore store) =>
            store.ActiveOperator(orderReference) is { } name ? Results.Ok(new OperatorResponse { OperatorFirstName = name }) : Results.NoContent());
    }

    private static CheckoutResponse Checkout(HttpContext http, SignInAuthority authority, ShopStore store, Func<VisitorBasket, UserData, List<string>> change)
    {
        var basket = store.Basket(ShopApi.VisitorId(http));
        var user = authority.SignedInUser(http);
        var errors = change(basket, user);
        return new CheckoutResponse { Result = store.CheckoutInfo(basket, user), Errors = errors };
    }

    private static BasketResponse Basket(HttpContext http, ShopStore store, Func<VisitorBasket, List<string>> change)
    {
        var basket = store.Basket(ShopApi.VisitorId(http));
        var errors = change(basket);
        return new BasketResponse { Result = store.BasketInfo(basket), Errors = errors };
    }
}