using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Shared.TUICs;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.DataSourceProperties.RenderPropertyHandler;

/// <summary>
/// Last step for the Tabbed Products block, after TabbedProductSourcePropertyHandler: loads the
/// products that the block's tabs show, as they stand when the block is rendered. With a landing
/// category of 0 the landing view lists every product, so the whole catalogue is loaded;
/// otherwise only the products of the landing and tab categories.
/// </summary>
public class TabbedHeroProductRenderPropertyHandler : IRenderPropertyHandler
{
    private readonly IEProductApi _productApi;

    public TabbedHeroProductRenderPropertyHandler(IEProductApi productApi)
    {
        _productApi = productApi;
    }

    public string Schema => "TabbedProductSchema";

    public async Task<string> Render(string value, PropertyHandlerContext context)
    {
        var schema = (string.IsNullOrWhiteSpace(value) ? null : JsonSerializer.Deserialize<TabbedProductSets.TabbedProductSchema>(value, TabbedProductSourcePropertyHandler.ReadOptions))
            ?? new TabbedProductSets.TabbedProductSchema();

        var categoryIds = new[] { schema.LandingPageCategory }
            .Concat(schema.CategoryDetails?.Select(c => c.Category) ?? Enumerable.Empty<int>())
            .Distinct()
            .ToList();

        List<EProductLiteResponse> products;
        if (categoryIds.Contains(0))
        {
            products = (await _productApi.GetAllEProductLites())?.Result ?? new List<EProductLiteResponse>();
        }
        else
        {
            // A product in several of the categories is listed once.
            var perCategory = await Task.WhenAll(categoryIds.Select(id => _productApi.GetEProductLitesByCategoryId(id)));
            products = perCategory
                .SelectMany(r => r?.Result ?? new List<EProductLiteResponse>())
                .GroupBy(p => p.Id)
                .Select(g => g.First())
                .ToList();
        }

        schema.AllProducts = products;
        return JsonSerializer.Serialize(schema);
    }
}
