namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// Billing address recorded on an order.
/// </summary>
public class OrderBillingAddressInfo
{
    public string AddressStreet { get; set; }
    public string AddressCity { get; set; }
    public string AddressState { get; set; }
    public string AddressCountry { get; set; }
    public string AddressPostcode { get; set; }
}
