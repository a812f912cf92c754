namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// Result is the token hint passed to the claim-profile sign-up flow.
/// </summary>
public class TokenHintResponse : Response<string>
{
}
