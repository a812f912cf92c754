/*
 * Builds Azure AD B2C authorize URLs from a configuration that AzureAdB2CHelperService reads once,
 * at construction, from the bootstrap state, and it exposes that configuration's values as
 * properties. Each property reads through the stored configuration with a null-conditional, so a
 * missing configuration yields null values rather than an exception. FakeAzureADB2CHelperService
 * implements the same interface and returns empty strings for every value and URL.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Evberel.Ecommerce.ViewModel.Shared.State;

namespace Evberel.Ecommerce.Client.Services
{
    public class AzureAdB2CHelperService : Services.IAzureADB2CHelperService
    {
        private readonly AzureADB2CConfiguration _config;

        public const string PASSWORD_CHANGE_STATE = "password_change";

        public AzureAdB2CHelperService(IBootstrapState bootstrapState)
        {
            // GetItem() is called only here, so every later property and URL reads this one
            // captured configuration.
            _config = bootstrapState.Bootstrap.GetItem().AzureADB2CConfiguration;
        }

        public string ClientID => _config?.ClientId;

        public string Tenant => _config?.Tenant;             //Primary organization domain, i.e. "contoso.onmicrosoft.com"

        public string Domain => _config?.Domain;             //This typically reflects your B2C and tenant ID 

        /// <summary>
        /// PolicyId is the policy name from the Azure B2C portal
        /// </summary>
        public string SignUpSignInPolicyId => _config?.SignUpSignInPolicyId;

        public string ChangePasswordPolicyId => _config?.ChangePasswordPolicyId;

        public string ClaimProfilePolicyId => _config?.ClaimProfilePolicyId;

        public string ClaimProfileNewEmailPolicyId => _config?.ClaimProfileNewEmailPolicyId;

        public string CreateChangePasswordUrl(string redirectUrl, string state = "")
        {
            return CreatePolicyUrl(ChangePasswordPolicyId, redirectUrl, state);
        }

        /// <summary>
        /// The parts are joined in a fixed order, and state is appended only when it is non-empty;
        /// for example, state "password_change" adds "&amp;state=password_change". A new GUID nonce
        /// makes each call's URL differ, and null values interpolate as empty text.
        /// </summary>
        public string CreatePolicyUrl(string policyId, string redirectUrl, string state = "")
        {
            return
            $"https://{Tenant}" +
            $"/{Domain}/oauth2/v2.0/authorize" +
            $"?client_id={ClientID}" +
            $"&response_mode=query" +
            $"&response_type=id_token" + // id token or id_token token
            $"&scope=openid" +
            (!string.IsNullOrEmpty(state) ? $"&state={state}" : "") +
            $"&nonce={System.Guid.NewGuid()}" +
            $"&p={policyId}" +
            $"&redirect_uri={redirectUrl}";
        }
    }

    /// <summary>
    /// Returns an empty string for every property and URL, whatever the arguments.
    /// </summary>
    public class FakeAzureADB2CHelperService : Services.IAzureADB2CHelperService
    {
        public string ClientID { get => ""; }

        public string Tenant { get => ""; }            

        public string Domain { get => ""; } 

        public string SignUpSignInPolicyId { get => ""; }

        public string ChangePasswordPolicyId { get => ""; }

        public string ClaimProfilePolicyId { get => ""; }

        public string ClaimProfileNewEmailPolicyId { get => ""; }

        public string CreateChangePasswordUrl(string redirectUrl, string state = "")
        {
            return "";
        }

        public string CreatePolicyUrl(string policyId, string redirectUrl, string state = "")
        {
            return "";
        }
    }
}
