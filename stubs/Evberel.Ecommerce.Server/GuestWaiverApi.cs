// Stand-in for the shop's server API behind signing a waiver from an emailed link (/api/ViewModel/GuestWaiver/{token}), and a page to read the waiver emails it would have sent (/mail/waivers).
using System.Text;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.Server;

public static class GuestWaiverApi
{
    public static void MapGuestWaiverApi(this WebApplication app)
    {
        var api = app.MapGroup("/api/ViewModel/GuestWaiver");

        // Anyone holding a signing request's token may read and sign its waiver, once.
        api.MapGet("/{token}", (string token, ShopStore store) =>
            store.WaiverByToken(token) is not { } waiver ? new Response<WaiverSignDetails>("This waiver link is not valid.")
            : waiver.Signed != null ? new Response<WaiverSignDetails>("This waiver is already signed.")
            : new Response<WaiverSignDetails>(store.SignDetails(waiver)));
        // The signer may ask for a copy of what they signed (kept as a message).
        api.MapPost("/{token}/Sign", (string token, WaiverSignDetails signature, ShopStore store) =>
        {
            if (store.WaiverByToken(token) is not { } waiver)
                return new Response<bool>("This waiver link is not valid.");
            if (store.SignWaiver(waiver, signature) is { Count: > 0 } errors)
                return new Response<bool>(errors);
            if (signature.ShouldSendSignedCopy)
                store.SendWaiverCopy(waiver, signature.SendSignedCopyEmail);
            return new Response<bool>(true);
        });

        // Mail is not sent: the waiver emails are read here, newest first, each signing request with its link.
        app.MapGet("/mail/waivers", (HttpContext http, ShopStore store) =>
        {
            var text = new StringBuilder("Waiver emails the shop would have sent, newest first:\n");
            foreach (var message in store.WaiverMessages.Reverse())
                text.Append($"{message.Sent:yyyy-MM-dd HH:mm:ss}  to {message.To}  waiver {message.WaiverId}  ")
                    .Append(message.Token == null ? "signed copy\n" : $"sign at {http.Request.Scheme}://{http.Request.Host}/sign-guest-waiver?token={message.Token}\n");
            return Results.Text(text.ToString());
        });
    }
}
