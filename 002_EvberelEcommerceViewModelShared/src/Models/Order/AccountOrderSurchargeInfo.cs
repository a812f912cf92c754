namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// Card surcharge totals of an account order. Rate is a percentage; Rate and PaymentPlanTotal are
/// expected to be set whenever HasSurcharges is true.
/// </summary>
public class AccountOrderSurchargeInfo
{
    public bool HasSurcharges { get; set; }
    public decimal? Rate { get; set; }
    public decimal OverallTotal { get; set; }
    public decimal? PaymentPlanTotal { get; set; }
}
