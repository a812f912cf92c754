/*
 * Holds the authentication token and authentication result as state slots built on the shared
 * StateContext base, which receives the local storage and cookie storage services; the constructor
 * marks only the token slot to persist.
 */
using Blazored.LocalStorage;

using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.Shared.Serialization;
using TraderX.Core.UserAuthenticationModule.Shared.Models;


namespace Evberel.Ecommerce.Client.State
{
    public class AuthState : StateContext, TraderX.Core.Shared.Client.StateManagement.IAuthState
    {

        public State<string> Token { get; set; } = new State<string>();
        public State<AuthenticationResult> Auth { get; set; } = new State<AuthenticationResult>();

        public AuthState(ISyncLocalStorageService localStorage, ICookieStorage cookieStorage) : base(localStorage, cookieStorage)
        {
            Token.Persist(true);

        }
    }
}
