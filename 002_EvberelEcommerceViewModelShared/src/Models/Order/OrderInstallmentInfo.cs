namespace Evberel.Ecommerce.ViewModel.Shared.Models.Order;

/// <summary>
/// One payment plan installment of an order guest.
/// </summary>
public class OrderInstallmentInfo
{
    public string ProductDescription { get; set; }
    public DateTime InstallmentDate { get; set; }
    public decimal Amount { get; set; }
    public decimal AmountWithSurcharge { get; set; }
    /// <summary>
    /// Stored flag; when true the amount shown is AmountWithSurcharge.
    /// </summary>
    public bool HasSurcharge { get; set; }
    public bool Paid { get; set; }
}
