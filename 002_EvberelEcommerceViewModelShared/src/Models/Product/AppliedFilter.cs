namespace Evberel.Ecommerce.ViewModel.Shared.Models.Product;

/// <summary>
/// An event filter: events must carry one of the given values of the attribute.
/// </summary>
public class AppliedFilter
{
    public int AttributeId { get; set; }
    public List<int> AttributeValueIds { get; set; } = new();
}
