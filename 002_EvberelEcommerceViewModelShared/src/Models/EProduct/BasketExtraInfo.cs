namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// The extras lines of a basket.
/// </summary>
public class BasketExtraInfo
{
    public List<ExtraLineInfo> Lines { get; set; } = new();
}
