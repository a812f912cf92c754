namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// A product line bought for one guest of the basket.
/// </summary>
public class GuestRequiredProductLineInfo : BasketLineInfo
{
    public int EProductId { get; set; }
    public List<AddOnLineInfo> AddOns { get; set; } = new();
}
