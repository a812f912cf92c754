// Stand-in for the maker's framework (TraderX.Core): who is signed in and what they may do.
namespace TraderX.Core.UserAuthenticationModule.Shared.Models;

public class AuthenticationResult
{
    public string UserId { get; set; }

    public string DisplayName { get; set; }

    public List<string> Permissions { get; set; } = new();
}
