using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;

/// <summary>
/// Texts are format strings: the saving goes in as {0} for TextOnProductPage/TextOnProductStamp,
/// and the remaining count as {0} for NumberRemainingText.
/// </summary>
public class TieredPricingSettings
{
    public bool IncludeStandardPriceOnProductPage { get; set; }
    public bool IncludeStandardPriceOnProductStamp { get; set; }
    public string TextOnProductPage { get; set; }
    public TieredPriceSavingType TextOnProductPageType { get; set; }
    public string TextOnProductStamp { get; set; }
    public TieredPriceSavingType TextOnProductStampType { get; set; }
    public string NumberRemainingText { get; set; }
}
