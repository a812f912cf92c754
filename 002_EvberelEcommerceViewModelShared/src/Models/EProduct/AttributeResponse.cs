namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// A filter attribute (for example a skill level) and the values it can take.
/// </summary>
public class AttributeResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DisplayOrder { get; set; }
    public List<AttributeValueResponse> ValueOptions { get; set; } = new();
}
