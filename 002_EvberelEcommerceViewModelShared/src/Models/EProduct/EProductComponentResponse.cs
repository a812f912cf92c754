using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// A core product included with a variant. Components that allow reservation need an event
/// selection; the others are simply included.
/// </summary>
public class EProductComponentResponse
{
    public int CoreProductId { get; set; }
    public string Description { get; set; }
    public int DisplayOrder { get; set; }
    public bool AllowReservation { get; set; }
    public List<AgeGroupRuleInfo> AgeGroupRules { get; set; } = new();
}
