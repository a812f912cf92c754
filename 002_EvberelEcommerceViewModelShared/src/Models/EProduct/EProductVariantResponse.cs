using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// One purchasable variant of a product, with what comes with it (component products, add-ons,
/// tiered sub-variants, event series) and its purchase rules.
/// </summary>
public class EProductVariantResponse
{
    public int Id { get; set; }
    /// <summary>
    /// 0 when the variant has no core product of its own (tiered sub-variant parents).
    /// </summary>
    public int CoreProductId { get; set; }
    public string Name { get; set; }
    public string ProductName { get; set; }
    public string SubText { get; set; }
    public string AgeRange { get; set; }
    public int DisplayOrder { get; set; }

    public decimal Price { get; set; }
    /// <summary>
    /// Lowest price of a tiered variant, shown as "from".
    /// </summary>
    public decimal? FromPrice { get; set; }
    public bool IsTieredPriceProduct { get; set; }

    public bool IsCoreProductActive { get; set; }
    public bool Unavailable { get; set; }

    public int MinPurchaseLimit { get; set; }
    public int MaxPurchaseLimit { get; set; }

    public bool AvailableOnPaymentPlan { get; set; }
    public bool AskForStartDate { get; set; }
    public bool RequiresReservation { get; set; }
    public bool RequiresRentalPackageSelection { get; set; }
    /// <summary>
    /// Rental package names by package id.
    /// </summary>
    public Dictionary<int, string> RentalPackageOptions { get; set; } = new();

    public DateTime? DateRangeStartDate { get; set; }
    public DateTime? ValidityEndDate { get; set; }

    public bool HasHud { get; set; }
    public string HeadsUpDisplayTitle { get; set; }
    public string HeadsUpDisplayMessage { get; set; }

    public List<AgeGroupRuleInfo> AgeGroupRules { get; set; } = new();
    public List<EProductComponentResponse> ComponentProducts { get; set; } = new();
    public List<EProductAddonResponse> EProductAddonInfos { get; set; } = new();
    public List<EProductSubVariantResponse> EProductSubVariantInfos { get; set; } = new();
    public List<EventSeriesResponse> EventSeries { get; set; } = new();
}
