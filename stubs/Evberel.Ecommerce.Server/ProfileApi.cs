// Stand-in for the shop's server API behind sign-in and the account's profile pages (/api/ViewModel/SignUpSignIn, Profile): answered from the in-memory store for the signed-in user.
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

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
    }
}
