namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

/// <summary>
/// AccountPayment is 0, Friends 1 and LinkedProfile 2, by order; Basket (3) is a top-up made from
/// the basket.
/// </summary>
public enum StoredValueTopUpLocation
{
    AccountPayment,
    Friends,
    LinkedProfile,
    Basket
}
