using System.Text.Json;
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Shared.TUICs;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.DataSourceProperties;

/// <summary>
/// First step for the Tabbed Products block: the stored value is what the content editor chose
/// (LandingPageCategory, LandingPageFilterAttributes, CategoryDetails); this adds the shop's
/// categories and attributes, which the tabs take their names and filter values from.
/// </summary>
public class TabbedProductSourcePropertyHandler : IDataSourcePropertyHandler
{
    internal static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly IEProductApi _productApi;

    public TabbedProductSourcePropertyHandler(IEProductApi productApi)
    {
        _productApi = productApi;
    }

    public string Schema => "TabbedProductSchema";

    public async Task<string> GetData(string value, PropertyHandlerContext context)
    {
        var schema = (string.IsNullOrWhiteSpace(value) ? null : JsonSerializer.Deserialize<TabbedProductSets.TabbedProductSchema>(value, ReadOptions))
            ?? new TabbedProductSets.TabbedProductSchema();

        schema.Categories = await _productApi.GetCategories() ?? schema.Categories;

        // TabbedProductSets reads its model with the default (PascalCase) serializer settings.
        return JsonSerializer.Serialize(schema);
    }
}
