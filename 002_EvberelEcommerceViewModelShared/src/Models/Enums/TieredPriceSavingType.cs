/*
 * Tells whether a tiered saving is a Currency amount (0) or a Percentage (1).
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

public enum TieredPriceSavingType
{
    Currency,
    Percentage
}
