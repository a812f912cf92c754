/*
 * Two input kinds for product extras: QuantityInput is 0 and DecimalInput is 1.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct
{
    public enum EProductExtraType
    {
        QuantityInput,
        DecimalInput
    }
}
