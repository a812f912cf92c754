namespace Evberel.Ecommerce.Client.Services;
/// <summary>
/// Builds sign-in and password URLs from the configured policy identifiers and host names.
/// </summary>
public interface IAzureADB2CHelperService
{
    /// <summary>
    /// State value passed through a policy redirect so the return handler can tell a password
    /// change from a normal sign-in.
    /// </summary>
    public const string PASSWORD_CHANGE_STATE = "password_change";

    string ClientID { get; }
    /// <summary>
    /// The main b2clogin.com hostname
    /// </summary>
    string Tenant { get; }
    /// <summary>
    /// The customized domain name configured in Azure AD B2C where requests originate
    /// Useful for CORS requests providing both SPAs are on the same domain, eg. example.com
    /// </summary>
    string Domain { get; }
    /// <summary>
    /// The identifier configured in Azure AD B2C for the StandardSignUpSignIn.011 policy
    /// </summary>
    string SignUpSignInPolicyId { get; }
    /// <summary>
    /// The identifier configured in Azure AD B2C for the ChangePassword.011 policy
    /// </summary>
    string ChangePasswordPolicyId { get; }
    /// <summary>
    /// The identifier configured in Azure AD B2C used only for Guest Claim Profile
    /// </summary>
    string ClaimProfilePolicyId { get; }

    string ClaimProfileNewEmailPolicyId { get; }

    /// <summary>
    /// An empty state adds no state value to the URL.
    /// </summary>
    string CreateChangePasswordUrl(string redirectUrl, string state = "");
    /// <summary>
    /// The policy id chooses which configured flow the URL opens.
    /// </summary>
    string CreatePolicyUrl(string policyId, string redirectUrl, string state = "");
}
