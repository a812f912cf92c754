namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

public class OrderPaymentInfo
{
    public string PaymentType { get; set; }
    public decimal Amount { get; set; }
    public DateTimeOffset? Created { get; set; }
    public decimal? SurchargeAmount { get; set; }

    /// <summary>
    /// True only when a surcharge amount above zero is set, so SurchargeAmount.Value is safe to
    /// read whenever this is true.
    /// </summary>
    public bool HasSurcharge => SurchargeAmount is > 0;
}
