// Stand-in for the shop's server API (/api/ViewModel/...): the calls the client makes at start and on the home and content pages, answered from the in-memory store.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;

namespace Evberel.Ecommerce.Server;

public static class ShopApi
{
    private const string VisitorCookie = "evberel.visitor";

    public static void MapShopApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        api.MapGet("/BootstrapInfo/Bootstrap", (ShopStore store) => store.Bootstrap());

        // The basket belongs to the visitor (a cookie the server hands out); a new visitor's is empty.
        // Routing ignores the trailing slash, so this also answers the client's "/api/ViewModel/Basket/".
        api.MapGet("/Basket", (HttpContext http, ShopStore store) =>
            new BasketResponse { Result = store.BasketInfo(store.Basket(VisitorId(http))) });

        // Adds every requested line, priced from the store, or nothing when one of them is not for sale.
        api.MapPost("/Basket/AddProductsToBasket", (GenericBasketRequest request, HttpContext http, ShopStore store) =>
        {
            var basket = store.Basket(VisitorId(http));
            var errors = store.AddProducts(basket, request?.GenericRequests ?? new());
            return new BasketResponse { Result = store.BasketInfo(basket), Errors = errors };
        });
        // Removing lines, a guest (with all their lines), a payment plan, or everything: each answers the basket as it now stands.
        api.MapPost("/Basket/DeleteBasketLines", (List<string> lineIds, HttpContext http, ShopStore store) =>
        {
            var basket = store.Basket(VisitorId(http));
            var errors = store.DeleteLines(basket, lineIds);
            return new BasketResponse { Result = store.BasketInfo(basket), Errors = errors };
        });
        api.MapPost("/Basket/DeleteGuest", (DeleteGuestRequest request, HttpContext http, ShopStore store) =>
        {
            var basket = store.Basket(VisitorId(http));
            var errors = store.DeleteGuest(basket, request?.GuestReference ?? Guid.Empty);
            return new BasketResponse { Result = store.BasketInfo(basket), Errors = errors };
        });
        api.MapPost("/Basket/ClearBasket", (HttpContext http, ShopStore store) =>
        {
            var basket = store.Basket(VisitorId(http));
            store.Clear(basket, releasePlaces: true);
            return new BasketResponse { Result = store.BasketInfo(basket) };
        });
        api.MapDelete("/Basket/BasketPaymentPlan", (string lineId, HttpContext http, ShopStore store) =>
        {
            var basket = store.Basket(VisitorId(http));
            var errors = store.DeletePaymentPlan(basket, lineId);
            return new BasketResponse { Result = store.BasketInfo(basket), Errors = errors };
        });
        // Only a staff member's guest-services session can see a basket moved to another order; a visitor's never is.
        api.MapPost("/Basket/CheckBasketTransferred", () => false);

        // A visitor who is not signed in has no profile: an empty answer, which the client reads as none.
        api.MapGet("/Profile/AuthenticatedUserProfile", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.SignedInUser(http) is { } user ? Results.Ok(store.Profile(user)) : Results.NoContent());

        var products = api.MapGroup("/EProduct");
        products.MapGet("/Categories", (ShopStore store) => store.Categories());
        products.MapGet("/AllEProductLites", (ShopStore store) =>
            new EProductLiteWrappedResponse { Result = store.Products.Select(store.Lite).ToList() });
        products.MapGet("/EProductLiteById/{id:int}", (int id, ShopStore store) =>
            store.FindProduct(id) is { } product
                ? new EProductLiteWrappedResponse { Result = new() { store.Lite(product) } }
                : new EProductLiteWrappedResponse { Errors = new() { $"Product {id} was not found." } });
        products.MapGet("/GetEProductLitesByCategoryId", (int categoryId, ShopStore store) =>
            new EProductLiteWrappedResponse { Result = store.ProductsInCategory(categoryId).Select(store.Lite).ToList() });
        products.MapGet("/EProductById/{id:int}", (int id, ShopStore store) =>
            store.FindProduct(id) is { } product
                ? new EProductWrappedResponse { Result = store.Full(product) }
                : new EProductWrappedResponse { Errors = new() { $"Product {id} was not found." } });
        // The line total of a quantity of one variant (or of one of its add-ons).
        products.MapPost("/GetPrice", (EProductPriceRequest request, ShopStore store) =>
            store.Price(request.EProductId, request.VariantId, request.Quantity) is { } price ? Results.Ok(price) : Results.NotFound());
        products.MapPost("/GetUpSellProductLites", (List<int> ids, ShopStore store) =>
            new EProductLiteWrappedResponse { Result = (ids ?? new()).Select(store.FindProduct).Where(p => p is { Unavailable: false }).Select(store.Lite).ToList() });
        products.MapPost("/GetProductEventsByCoreProductId", (EProductEventRequest request, ShopStore store) =>
            new Response<List<EProductEventResponse>>(store.Events(request.CoreProductId)
                .Where(e => (request.StartDate == null || e.StartTime >= request.StartDate.Value.Date)
                         && (request.EndDate == null || e.StartTime < request.EndDate.Value.Date.AddDays(1)))
                .ToList()));
    }

    internal static string VisitorId(HttpContext http)
    {
        if (http.Request.Cookies.TryGetValue(VisitorCookie, out var id) && !string.IsNullOrWhiteSpace(id))
            return id;
        id = Guid.NewGuid().ToString("N");
        SetVisitorId(http, id);
        return id;
    }

    /// <summary>
    /// Makes the browser's later calls those of this visitor (and their basket).
    /// </summary>
    internal static void SetVisitorId(HttpContext http, string visitorId) =>
        http.Response.Cookies.Append(VisitorCookie, visitorId, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax, IsEssential = true });
}
