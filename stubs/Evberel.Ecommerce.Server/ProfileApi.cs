// Stand-in for the shop's server API behind sign-in and the account's profile pages (/api/ViewModel/SignUpSignIn, Profile, BillingAddress, GuestPhoto, Pass): answered from the in-memory store for the signed-in user.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Microsoft.AspNetCore.Mvc;

namespace Evberel.Ecommerce.Server;

public static class ProfileApi
{
    public static void MapProfileApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel");

        // After sign-in the client asks whether the user's profile still lacks a detail the shop requires.
        api.MapPost("/SignUpSignIn/ValidateGuestForRegistration", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.SignedInUser(http) is { } user
                ? Results.Ok(new ValidatedGuest { MissingMandatoryDetails = store.MissingMandatoryDetails(user.Profile) })
                : Results.Unauthorized());

        // Saves answer the stored profile, or the form's rules that the request breaks (400) and save nothing.
        api.MapPut("/SignUpSignIn/ContactInformation", (UpdateContactInformationRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
                store.UpdateContactInformation(user, request) is { } errors ? Results.BadRequest(errors)
                : Results.Ok(store.Profile(user))));
        api.MapPut("/Profile/Profile", (SimpleGuestProfile request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
                store.UpdateProfile(user, request) is { } errors ? Results.BadRequest(errors)
                : Results.Ok(store.Profile(user))));

        api.MapGet("/Profile/ProfileOptions", (ShopStore store) => store.ProfileOptions());
        // The marketing sign-up on Review & Pay.
        api.MapPut("/Profile/ContactPreferences", ([FromBody] bool allowMarketing, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
            {
                lock (user)
                    user.Profile.ContactPreferences = allowMarketing;
                return store.Profile(user);
            }));

        // A user who has not given a billing address yet gets an empty answer, which the client reads as none;
        // a visitor who is not signed in gets the one given at payment, if any.
        api.MapGet("/BillingAddress/Get", (HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.SignedInUser(http) is not { } user
                ? (store.Basket(ShopApi.VisitorId(http)).BillingAddress is { } given ? Results.Ok(given) : Results.NoContent())
            : user.BillingAddress is { } address ? Results.Ok(address)
            : Results.NoContent());
        api.MapPut("/BillingAddress/Update", (GuestBillingAddressInfo request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user =>
                store.UpdateBillingAddress(user, request) is { } errors ? Results.BadRequest(errors)
                : Results.Ok(user.BillingAddress)));

        api.MapPost("/GuestPhoto/Upload", (GuestPhotoUploadInfo request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.UploadPhoto(user, request)));

        api.MapPost("/Pass/AddPassToGuest", (GuestPassRequest request, HttpContext http, SignInAuthority authority, ShopStore store) =>
            authority.ForUser(http, user => store.AddPassToGuest(user, request?.WebCode)));
    }
}
