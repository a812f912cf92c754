namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// An optional extra (e.g. a donation) in the basket.
/// </summary>
public class ExtraLineInfo : BasketLineInfo
{
    public int ExtraId { get; set; }
}
