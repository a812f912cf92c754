namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

public class GuestServicesBasketSearchRequest
{
    public string BasketReference { get; set; }
    /// <summary>
    /// Guest name to search for, e.g. "First Last".
    /// </summary>
    public string SearchTerm { get; set; }
}
