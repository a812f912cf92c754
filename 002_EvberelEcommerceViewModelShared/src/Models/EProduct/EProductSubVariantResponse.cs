using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// A tiered sub-variant of a variant; the shopper picks it through a tiered price selection.
/// </summary>
public class EProductSubVariantResponse
{
    public int Id { get; set; }
    public int CoreProductId { get; set; }
    public string Name { get; set; }
    public int DisplayOrder { get; set; }
    public List<AgeGroupRuleInfo> AgeGroupRules { get; set; } = new();
}
