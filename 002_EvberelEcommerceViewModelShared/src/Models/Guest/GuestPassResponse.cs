namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

/// <summary>
/// Result of adding a pass to a guest; Result is the pass that is now active.
/// </summary>
public class GuestPassResponse : Response<PassInfo>
{
}
