namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

/// <summary>
/// The operator currently editing a guest basket; the API returns null when there is none.
/// </summary>
public class OperatorResponse
{
    public string OperatorFirstName { get; set; }
}
