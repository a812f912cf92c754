/*
 * Blazor layout component that shows a product hero stamp, taking the product either directly or
 * as a JSON string in Model. It picks the category name from the Category parameter or, failing
 * that, the product's first non-hidden category, and reports no editable properties.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs;

public partial class ProductStampHero : ILayoutComponent
{
    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<ProductStampHero> _locatilzier { get; set; }

    private string _categoryName;

    [Parameter]
    public string Model { get; set; }

    [Parameter]
    public EProductLiteResponse Product { get; set; }

    [Parameter]
    public bool Preview { get; set; }

    [Parameter]
    public string Category { get; set; }

    protected override void OnParametersSet()
    {
        // A non-empty Model replaces any Product passed in directly, because it is deserialized
        // after parameters are assigned.
        if (!string.IsNullOrEmpty(Model))
        {
            Product = JsonSerializer.Deserialize<EProductLiteResponse>(Model);
        }

        if (!string.IsNullOrWhiteSpace(Category))
        {
            _categoryName = Category;
        }

        // _categoryName is never reset, so once chosen it survives later parameter sets unless a
        // non-blank Category replaces it.
        if (_categoryName is null
            && Product is not null
            && Product.ECategoryProductInfos.Any())
        {
            // Categories named Hidden, in any letter case, are skipped; if every category is
            // hidden the name stays null.
            _categoryName = Product.ECategoryProductInfos
                .FirstOrDefault(c => !c.Name.Equals("Hidden", StringComparison.CurrentCultureIgnoreCase))?
                .Name;
        }
    }

    public async Task<List<ComponentProperty>> GetProperties()
    {
        return new List<ComponentProperty>();
    }

    public string Name => "Hero Product Stamp";

    public string Schema => "Product";
}
