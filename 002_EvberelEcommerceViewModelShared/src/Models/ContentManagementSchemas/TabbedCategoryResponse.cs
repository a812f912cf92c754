namespace Evberel.Ecommerce.ViewModel.Shared.Models.ContentManagementSchemas;

/// <summary>
/// One tab of the Tabbed Products block as the content editor set it up: the category it shows
/// and the ids of the product attributes offered as filters on that tab.
/// </summary>
public class TabbedCategoryResponse
{
    public int Category { get; set; }
    public List<int> FilterAttributes { get; set; } = new List<int>();
}
