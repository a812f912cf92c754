// Stand-in for the maker's framework (TraderX.Core): the identity provider's sign-out.
namespace TraderX.Core.IdentityModule.Client;

public interface IAuthenticationProvider
{
    Task Logout();
}
