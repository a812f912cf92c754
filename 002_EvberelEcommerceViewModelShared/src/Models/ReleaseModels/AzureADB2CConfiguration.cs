namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

/// <summary>
/// Azure AD B2C tenant, client and the policy (user flow) names used for sign-in and profile flows.
/// </summary>
public class AzureADB2CConfiguration
{
    public string ClientId { get; set; }
    public string Tenant { get; set; }
    public string Domain { get; set; }
    public string SignUpSignInPolicyId { get; set; }
    public string ChangePasswordPolicyId { get; set; }
    public string ClaimProfilePolicyId { get; set; }
    public string ClaimProfileNewEmailPolicyId { get; set; }
}
