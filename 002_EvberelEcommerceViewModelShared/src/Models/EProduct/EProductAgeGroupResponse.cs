using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class EProductAgeGroupResponse
{
    /// <summary>
    /// Age group rules by core product id.
    /// </summary>
    public Dictionary<int, List<AgeGroupRuleInfo>> CoreProductAgeGroupRules { get; set; } = new();
}
