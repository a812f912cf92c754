namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// One flag per billing address field.
/// </summary>
public class BillingAddressFieldSettings
{
    public bool Name { get; set; }
    public bool Email { get; set; }
    public bool Address { get; set; }
    public bool City { get; set; }
    public bool State { get; set; }
    public bool Zipcode { get; set; }
    public bool Country { get; set; }
}
