// Stand-in for the shop's server API behind claiming a profile (/api/ViewModel/ClaimProfile), and a page to read the verification codes it would have mailed (/mail/verification-codes).
using System.Text;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.Server;

public static class ClaimProfileApi
{
    public static void MapClaimProfileApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel/ClaimProfile");

        // Anyone may look a guest up by web code; the details come back masked.
        api.MapPost("/FindGuestByValidatedWebCode", (string webCode, ShopStore store) => store.FindGuestToClaim(webCode));
        api.MapPost("/UserAlreadyExist", (int guestId, ShopStore store) => store.UserAlreadyExists(guestId));
        // The stand-in keeps the code it would mail (see /mail/verification-codes).
        api.MapPost("/SendVerificationCode", (int guestId, ShopStore store) =>
            store.SendVerificationCode(guestId) ? Results.Ok() : Results.NotFound());
        api.MapPost("/VerifyCode", (int guestId, string code, ShopStore store) => store.VerifyCode(guestId, code));
        // The hint the sign-in stand-in takes as id_token_hint to sign the guest in as a new user.
        api.MapPost("/GetTokenHint", (TokenHintRequest request, SignInAuthority authority, ShopStore store) =>
            store.MayClaim(request.GuestId, request.UseNewEmail)
                ? new TokenHintResponse { Result = authority.ClaimProfileTokenHint(store.ClaimableGuest(request.GuestId), request.UseNewEmail) }
                : new TokenHintResponse { Errors = { "This profile cannot be claimed." } });

        // Mail is not sent: the codes are read here, newest first.
        app.MapGet("/mail/verification-codes", (ShopStore store) =>
        {
            var text = new StringBuilder("Verification codes the shop would have mailed, newest first:\n");
            foreach (var message in store.VerificationMessages())
                text.Append($"{message.Sent:yyyy-MM-dd HH:mm:ss}  to {message.To ?? "(no email)"}  guest {message.GuestId}  code {message.Code}\n");
            return Results.Text(text.ToString());
        });
    }
}
