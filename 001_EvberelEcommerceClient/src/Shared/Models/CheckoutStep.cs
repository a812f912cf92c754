namespace Evberel.Ecommerce.Client.Shared.Models;

/// <summary>
/// The checkout steps in the order the shopper goes through them; CheckoutStepService sorts and
/// compares steps by this order.
/// </summary>
public enum CheckoutStep
{
    Products,
    Guests,
    Waivers,
    Review,
}
