namespace Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;

/// <summary>
/// One stored value transaction: a positive Amount is a top-up, a negative one a payment.
/// OrderLink points to the order's details page and is null when there is no order.
/// </summary>
public class StoredValueResponse
{
    public DateTime Date { get; set; }
    public string Location { get; set; }
    public decimal Amount { get; set; }
    public string OrderLink { get; set; }
}
