// Stand-in for the shop's server API behind the product page and the basket slide-out (/api/ViewModel/CheckoutGuestDetails, PaymentPlan, TieredPricing, GuestServicesBasketTracking, AccountWaiver): answered from the in-memory store.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;
using Evberel.Ecommerce.ViewModel.Shared.Models.TieredPricing;

namespace Evberel.Ecommerce.Server;

public static class CheckoutApi
{
    public static void MapCheckoutApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // The checkout state of the visitor's basket.
        api.MapGet("/CheckoutGuestDetails/CheckoutInfo", (HttpContext http, ShopStore store) =>
            new CheckoutResponse { Result = store.CheckoutInfo(store.Basket(ShopApi.VisitorId(http))), Errors = new() });

        // The plans offered for a line: none unless the variant is available on a payment plan.
        api.MapPost("/PaymentPlan/GetProductPaymentPlans", (ProductPaymentPlansRequest request, ShopStore store) =>
            new Response<List<PaymentPlanResponse>>(store.PaymentPlans(request.ProductId, request.VariantId, request.LineAmount)));
        api.MapPost("/PaymentPlan/GetProductPaymentPlan", (ProductPaymentPlanRequest request, ShopStore store) =>
            store.PaymentPlans(request.ProductId, request.VariantId, request.LineAmount).FirstOrDefault(p => p.PaymentPlanId == request.PaymentPlanId) is { } plan
                ? new Response<PaymentPlanResponse>(plan)
                : new Response<PaymentPlanResponse>("That payment plan is not offered for this product."));

        // The catalogue has no tiered (date-dependent) prices: no product has a tier to show.
        api.MapPost("/TieredPricing/GetLowestPricesForProducts", (List<int> coreProductIds) => new List<TieredPriceSummaryInfo>());
        api.MapPost("/TieredPricing/GetPricesForProductsWithinDateRange", (TieredPriceRequest request) => new List<TieredPriceSummaryInfo>());

        // Only staff hold a guest's basket for editing; releasing a visitor's own basket has nothing to let go.
        api.MapPost("/GuestServicesBasketTracking/ReleaseEditGuestBasket", () => new Response<bool>(true));
        // The staff member assisting with a basket, if any; a visitor's own basket has none, which is an empty answer.
        api.MapGet("/GuestServicesBasketTracking/ActiveOperatorByOrderReference", (string orderReference, ShopStore store) =>
            store.ActiveOperator(orderReference) is { } name ? Results.Ok(new OperatorResponse { OperatorFirstName = name }) : Results.NoContent());

        // The data file holds no waivers, so nobody has one left to sign.
        api.MapGet("/AccountWaiver/GuestHasUnsignedWaivers", () => false);
    }
}
