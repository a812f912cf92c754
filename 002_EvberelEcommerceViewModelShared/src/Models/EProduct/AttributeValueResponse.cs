namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// One value of a filter attribute. HelpText, when set, is offered in an info pop-up.
/// </summary>
public class AttributeValueResponse
{
    public int Id { get; set; }
    public string Value { get; set; }
    public string HelpText { get; set; }
    public int DisplayOrder { get; set; }
}
