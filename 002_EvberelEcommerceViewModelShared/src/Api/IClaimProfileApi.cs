/*
 * Profile claim contract. Lookup by web code returns a FindGuestByWebCodeResponse. Sending a code,
 * checking for an existing user and verifying a code are all keyed by integer guest id.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IClaimProfileApi
{
    Task<FindGuestByWebCodeResponse> FindGuestByValidatedWebCode(string webCode);
    Task SendVerificationCode(int guestId);
    Task<bool> UserAlreadyExist(int guestId);
    Task<bool> VerifyCode(int guestId, string code);
    Task<TokenHintResponse> GetTokenHint(TokenHintRequest request);
}
