using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// An add-on offered with a variant. YesNo add-ons carry their two labels in BooleanType.
/// </summary>
public class EProductAddonResponse
{
    public int Id { get; set; }
    public int CoreProductId { get; set; }
    public string Name { get; set; }
    public string Overview { get; set; }
    public EAddonType Type { get; set; }
    public AddonBooleanType BooleanType { get; set; }
    public int DisplayOrder { get; set; }

    public decimal Price { get; set; }
    public int MinPurchaseLimit { get; set; }
    public int MaxPurchaseLimit { get; set; }
    public bool Unavailable { get; set; }

    public bool AvailableOnPaymentPlan { get; set; }
    public bool AskForStartDate { get; set; }
    public bool RequiresRentalPackageSelection { get; set; }
    /// <summary>
    /// Rental package names by package id.
    /// </summary>
    public Dictionary<int, string> RentalPackageOptions { get; set; } = new();

    public DateTime? DateRangeStartDate { get; set; }
    public DateTime? ValidityEndDate { get; set; }
}
