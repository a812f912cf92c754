using Evberel.Core.Constants;
using Evberel.Ecommerce.ViewModel.Shared.Models.PaymentPlans;

namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// One line of the basket. Ticket, guest, add-on and extra lines derive from it.
/// </summary>
public class BasketLineInfo
{
    public string LineId { get; set; }
    public EProductType EProductType { get; set; }
    public int? CoreProductId { get; set; }
    public string ProductName { get; set; }
    public string VariantName { get; set; }
    public int Quantity { get; set; }
    public decimal LineTotalWithoutAdminFee { get; set; }
    /// <summary>
    /// The price before savings; only set when the line is discounted.
    /// </summary>
    public decimal? GrossLineTotal { get; set; }
    public List<string> DisplayText { get; set; } = new();
    public bool Unavailable { get; set; }
    public bool IsTieredPriceProduct { get; set; }
    public DateTime? FixedStartDate { get; set; }
    public DateTime? MinimumStartDate { get; set; }
    public DateTime? MaximumStartDate { get; set; }
    public string RentalPackage { get; set; }
    /// <summary>
    /// The chosen rental package, with the packages the line may switch to (id to name), for the
    /// cart's rental-package editor.
    /// </summary>
    public int? RentalPackageId { get; set; }
    public Dictionary<int, string> RentalPackageOptions { get; set; } = new();
    public PaymentPlanResponse PaymentPlan { get; set; }
    public List<ProductComponentInfo> ProductComponents { get; set; } = new();
    public List<ReservationInfo> Reservations { get; set; } = new();
    public List<ValidationInfo> Errors { get; set; } = new();
    public List<ValidationInfo> Warnings { get; set; } = new();
}
