/*
 * Renders a product promotion banner from a JSON-serialized product passed in through the Model
 * parameter. OnParametersSet deserializes Model into the cached product and picks a display
 * category once. BuildRenderTree then shows a skeleton while no product is loaded, or otherwise
 * wraps a ResponsiveHeroLayout in a link to the product page. The layout's headline, price and
 * button slots are filled by three private render methods that read the same cached fields.
 */
using System.Text.Json;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.TUICs.Helpers;
using TraderX.Core.ContentManagement.Shared.Models;
using TraderX.Core.ContentManagement.Shared.Services.Render;

namespace Evberel.Ecommerce.Client.Shared.TUICs;

public class SecondaryHeroBanner : ComponentBase, ILayoutComponent
{
    /// <summary>
    /// Stays null until a non-empty Model is deserialized; a later empty Model leaves the previous
    /// product in place rather than clearing it.
    /// </summary>
    private EProductLiteResponse _product { get; set; }
    [Inject] IStringLocalizer<SecondaryHeroBanner> _localizer { get; set; }
    /// <summary>
    /// Only computed while still null, so once a category is found it is kept even if Model later
    /// carries a different product.
    /// </summary>
    private string _categoryName;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null product means no Model has been deserialized yet, so a placeholder is shown
        // instead of dereferencing the product below.
        if (_product is null)
        {
            builder.OpenComponent<ProductHeroSkeleton>(48);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", ServiceHelpers.GetShopProductOverviewUrl(_product.Id, _product.Slug));
        builder.AddAttribute(2, "class", "text-decoration-none w-100");
        builder.OpenComponent<ResponsiveHeroLayout>(4);
        builder.AddAttribute(5, "ImageSrc", _product.ImageUrl);
        builder.AddAttribute(6, "ImageAltText", _product.Name);
        // These fragments run when the layout renders each slot, reading _product and
        // _categoryName at that time.
        builder.AddAttribute(7, "HeadlineContent", (RenderFragment)RenderHeadline);
        builder.AddAttribute(35, "PriceContent", (RenderFragment)RenderPrice);
        builder.AddAttribute(39, "BesidePromoContent", (RenderFragment)RenderShopButton);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderHeadline(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex align-items-center flex-column gap-2");

        // The category is emitted twice: an uppercase caption shown below the md breakpoint and a
        // Subtitle1 line from md upward, so one is visible at a time.
        if (!string.IsNullOrEmpty(_categoryName))
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-md-none");
            builder.OpenComponent<Text>(14);
            builder.AddAttribute(15, "DisableMargin", true);
            builder.AddAttribute(16, "Typography", Typography.Caption);
            builder.AddAttribute(17, "Class", "fw-light text-uppercase");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, _categoryName)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-none d-md-block");
            builder.OpenComponent<Text>(24);
            builder.AddAttribute(25, "DisableMargin", true);
            builder.AddAttribute(26, "Typography", Typography.Subtitle1);
            builder.AddAttribute(27, "Class", "fw-light");
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, _categoryName)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenComponent<Text>(30);
        builder.AddAttribute(31, "DisableMargin", true);
        builder.AddAttribute(32, "Typography", Typography.H1);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(content => content.AddContent(34, _product.Name)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderPrice(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ProductPriceDisplay>(36);
        // The price display is handed the product as EProductBaseResponse rather than the lite
        // type.
        builder.AddAttribute(37, "CurrentProduct", (EProductBaseResponse)_product);
        builder.AddAttribute(38, "DisplayTieredPricingSavingColour", ProductPriceDisplay.TextColour.Inherit);
        builder.CloseComponent();
    }

    private void RenderShopButton(RenderTreeBuilder builder)
    {
        builder.OpenElement(40, "div");
        // Hidden below md, so on small screens only the surrounding anchor leads to the product.
        builder.AddAttribute(41, "class", "d-none d-md-flex w-100 justify-content-center");
        builder.OpenComponent<Button>(43);
        builder.AddAttribute(44, "Variant", Variant.Primary);
        // This link is built from the product id alone.
        builder.AddAttribute(45, "Href", $"/shop/product/{_product.Id}");
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(content => content.AddContent(47, _localizer["Shop Now"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        if (!string.IsNullOrEmpty(Model))
        {
            _product = JsonSerializer.Deserialize<EProductLiteResponse>(Model);
        }

        // Example: categories "Hidden" and "Shoes" give "Shoes"; the comparison ignores case under
        // the current culture, so "HIDDEN" is skipped too. If every category is hidden, the result
        // is null and the lookup runs again on the next parameter set.
        if (_categoryName is null && _product?.ECategoryProductInfos.Any() == true)
        {
            _categoryName = _product.ECategoryProductInfos
                .FirstOrDefault(c => !c.Name.Equals("Hidden", StringComparison.CurrentCultureIgnoreCase))?.Name;
        }
    }

    /// <summary>
    /// Exposes no editable properties; all banner content comes from the serialized product in
    /// Model.
    /// </summary>
    public async Task<List<ComponentProperty>> GetProperties()
    {
        return new List<ComponentProperty>();
    }

    public string Name => "Secondary Hero Banner";

    public string Schema => "Product";

    [Parameter] public string Model { get; set; }

    [Parameter] public bool Preview { get; set; }
}
