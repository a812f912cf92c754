using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.DataSourceProperties;

/// <summary>
/// Supplies the product of every placed component with the "Product" schema (product stamps and
/// hero banners). The stored value names the product, e.g. {"ProductId": 12}; the component gets
/// the product itself as EProductLiteResponse JSON. A product that cannot be found leaves the
/// component out.
/// </summary>
public class ProductDataSourcePropertyHandler : IDataSourcePropertyHandler
{
    private static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly IEProductApi _productApi;

    public ProductDataSourcePropertyHandler(IEProductApi productApi)
    {
        _productApi = productApi;
    }

    public string Schema => "Product";

    public async Task<string> GetData(string value, PropertyHandlerContext context)
    {
        var reference = string.IsNullOrWhiteSpace(value) ? null : JsonSerializer.Deserialize<ProductReference>(value, ReadOptions);
        var productId = reference?.ProductId
            ?? throw new KeyNotFoundException($"No product is chosen for {context.Component?.Name} in {context.Scope}.");

        var response = await _productApi.GetEProductLiteById(productId);
        var product = response?.Result?.FirstOrDefault()
            ?? throw new KeyNotFoundException($"Product {productId} for {context.Component?.Name} in {context.Scope} was not found.");

        // The components read their model with the default (PascalCase) serializer settings.
        return JsonSerializer.Serialize(product);
    }

    private class ProductReference
    {
        public int? ProductId { get; set; }
    }
}
