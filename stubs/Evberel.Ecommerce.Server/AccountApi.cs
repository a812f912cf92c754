// Stand-in for the shop's server API behind the account's waivers, friends and family and statistics pages (/api/ViewModel/AccountWaiver, CheckoutWaiver/{id}, Account, Pass, AccountStatistics): answered from the in-memory store for the signed-in user.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Server;

public static class AccountApi
{
    public static void MapAccountApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // ---- Waivers: a user's waivers are held by their login email.

        // Nobody who is not signed in has a waiver left to sign.
        api.MapGet("/AccountWaiver/GuestHasUnsignedWaivers", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.SignedInUser(http) is { } user && store.Waivers(user.LoginEmail).Any(w => w.Signed == null));
        api.MapGet("/AccountWaiver/UnsignedWaivers", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.Waivers(user.LoginEmail).Where(w => w.Signed == null).OrderBy(w => w.Issued).Select(store.ListInfo).ToList()));
        // Signed waivers, the latest signed first, a page at a time.
        api.MapPost("/AccountWaiver/SearchSignedWaivers", (SearchReaderRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => ShopStore.PageOf(
                store.Waivers(user.LoginEmail).Where(w => w.Signed != null).OrderByDescending(w => w.Signed).ThenByDescending(w => w.Id).ToList(),
                request, store.ListInfo)));
        // The stand-in keeps what it would mail in the store.
        api.MapPost("/AccountWaiver/SendWaiverSigningRequest", (SendGuestWaiverEmailRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.Waiver(user.LoginEmail, request.WaiverId) is { } waiver
                ? Answer(store.SendSigningRequest(waiver, ShopStore.WaiverAddress(waiver, request.WaiverSendMode, request.WaiverEmail, ContactAddress(user))))
                : Results.NotFound()));
        api.MapPost("/AccountWaiver/SendWaiverCopy", (SendGuestWaiverEmailRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.Waiver(user.LoginEmail, request.WaiverId) is { } waiver
                ? Answer(store.SendWaiverCopy(waiver, ShopStore.WaiverAddress(waiver, request.WaiverSendMode, request.WaiverEmail, ContactAddress(user))))
                : Results.NotFound()));

        // A waiver to sign or review, and signing it: one issued for the visitor's basket at checkout
        // (anyone checking out may sign it), else the signed-in user's own waivers.
        api.MapGet("/CheckoutWaiver/{id:int}", (int id, HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.CheckoutWaiver(store.Basket(ShopApi.VisitorId(http)), id) is { } checkout ? Results.Ok(store.SignDetails(checkout)) :
            authority.ForUser(http, user => store.Waiver(user.LoginEmail, id) is { } waiver ? store.SignDetails(waiver) : Results.NotFound()));
        api.MapPost("/CheckoutWaiver/{id:int}/Sign", (int id, WaiverSignDetails signature, HttpContext http, SignInAuthority authority, ShopStore store) =>
            store.CheckoutWaiver(store.Basket(ShopApi.VisitorId(http)), id) is { } checkout
                ? Results.Ok(store.SignWaiver(checkout, signature) is { Count: > 0 } signErrors ? new Response<bool>(signErrors) : new Response<bool>(true)) :
            authority.ForUser(http, user => store.Waiver(user.LoginEmail, id) is { } waiver
                ? store.SignWaiver(waiver, signature) is { Count: > 0 } errors ? new Response<bool>(errors) : new Response<bool>(true)
                : Results.NotFound()));

        // ---- Friends and family

        api.MapGet("/Account/Associates", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, store.Associates));
        api.MapGet("/Account/Relationships", (ShopStore store) => store.Bootstrap().Relationships ?? new());
        api.MapPost("/Account/Relationship", (GuestRelationshipRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.SetRelationship(user, request) is { Associate: { } associate } ? associate : Results.BadRequest()));
        api.MapDelete("/Account/Relationship/{toGuestId:int}", (int toGuestId, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.DeleteRelationship(user, toGuestId) ? Results.NoContent() : Results.NotFound()));
        // Anyone may look a pass up by its web code; the guest's details come back masked.
        api.MapPost("/Pass/FindGuestByWebCode", (string webCode, ShopStore store) => store.FindGuestByWebCode(webCode));

        // ---- Statistics

        api.MapGet("/AccountStatistics/GetRegions", (ShopStore store) => new LocationsResponse { Result = store.Regions() });
        api.MapPost("/AccountStatistics/GetStatistics", (StatisticsRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => new StatisticsResponse { Result = store.Statistics(user, request.Period) }));
        api.MapPost("/AccountStatistics/GetLeaderboard", (LeaderboardRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => new LeaderboardResponse { Result = store.Leaderboard(user, request) }));
        api.MapPost("/AccountStatistics/ShareSettingsAndGetLeaderboard", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => new LeaderboardResponse { Result = store.ShareStatistics(user) }));
    }

    private static Response<bool> Answer(string error) => error == null ? new Response<bool>(true) : new Response<bool>(error);

    private static string ContactAddress(UserData user) =>
        string.IsNullOrWhiteSpace(user.Profile?.ContactEmail) ? user.LoginEmail : user.Profile.ContactEmail;
}
