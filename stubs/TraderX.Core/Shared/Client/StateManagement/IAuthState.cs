// Stand-in for the maker's framework (TraderX.Core): the signed-in user's token and result.
using TraderX.Core.UserAuthenticationModule.Shared.Models;

namespace TraderX.Core.Shared.Client.StateManagement;

public interface IAuthState
{
    State<string> Token { get; set; }

    State<AuthenticationResult> Auth { get; set; }
}
