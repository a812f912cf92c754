/*
 * Records for the three payment outcomes, sharing payment type, order, basket and top-up flag;
 * callers can switch on the derived type.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public abstract record PaymentResult(PaymentType PaymentType, string OrderId, string BasketId, bool IsStoredValueTopUp);
    public record PaymentSuccessResult(PaymentType PaymentType, string OrderId, string BasketId, bool IsStoredValueTopUp) : PaymentResult(PaymentType, OrderId, BasketId, IsStoredValueTopUp);
    public record PaymentCancelledResult(PaymentType PaymentType, string OrderId, string BasketId, bool IsStoredValueTopUp) : PaymentResult(PaymentType, OrderId, BasketId, IsStoredValueTopUp);
    /// <summary>
    /// Only the failure result carries Error, and it comes before IsStoredValueTopUp, so positional
    /// construction must pass the message fourth.
    /// </summary>
    public record PaymentFailedResult(PaymentType PaymentType, string OrderId, string BasketId, string Error, bool IsStoredValueTopUp) : PaymentResult(PaymentType, OrderId, BasketId, IsStoredValueTopUp);
}
