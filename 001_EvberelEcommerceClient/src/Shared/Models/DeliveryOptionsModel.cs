/*
 * Carries the delivery choice on whether to save a new address; it starts as true.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class DeliveryOptionsModel
{
    public bool ShouldSaveNewAddress { get; set; } = true;
}
