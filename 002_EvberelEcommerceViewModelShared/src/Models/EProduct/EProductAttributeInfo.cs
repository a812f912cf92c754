namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// One attribute value a product carries: Id is the value's id, AttributeId the attribute it
/// belongs to.
/// </summary>
public class EProductAttributeInfo
{
    public int Id { get; set; }
    public int AttributeId { get; set; }
}
