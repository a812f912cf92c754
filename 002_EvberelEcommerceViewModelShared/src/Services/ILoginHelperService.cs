/*
 * Contract for an asynchronous redirect to the login page, given the URL passed as redirectUrl.
 */
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.UserAuthenticationModule.Shared;

namespace Evberel.Ecommerce.ViewModel.Shared.Services;

public interface ILoginHelperService
{
    Task RedirectToLogin(string redirectUrl);
}
