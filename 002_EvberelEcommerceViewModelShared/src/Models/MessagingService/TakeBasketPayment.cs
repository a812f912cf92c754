using TraderX.Core.Permissions;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.MessagingService;

/// <summary>
/// Permission for an operator to take payment for a guest's basket.
/// </summary>
[PermissionGroup("MessagingService")]
public enum TakeBasketPayment
{
    TakeBasketPayments,
}
