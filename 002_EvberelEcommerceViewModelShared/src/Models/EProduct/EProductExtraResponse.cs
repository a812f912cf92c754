namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// An optional extra offered at checkout (for example a donation).
/// </summary>
public class EProductExtraResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string MoreInformation { get; set; }
    public EProductExtraType Type { get; set; }
    public decimal? DefaultPrice { get; set; }
    public int DisplayOrder { get; set; }
}
