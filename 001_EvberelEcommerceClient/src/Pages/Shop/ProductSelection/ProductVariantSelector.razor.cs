/*
 * Renders the variants of the product held in the cascaded selection context, ordered by
 * DisplayOrder, as clickable rows. Each row shows the name, an optional subtext, an age-group line
 * and a price, and a click passes the variant to the context's HandleSelectVariant. For the
 * sub-variants of every variant, OnParametersSetAsync fetches the lowest core-product prices in
 * one batch and caches the minimum per variant id. GetVariantPrice prefers that cached value, then
 * FromPrice, then Price.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Markdig;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;
using TraderX.Core.Essentials.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public class ProductVariantSelector : ComponentBase
    {
        [Inject] ICultureProvider _cultureProvider { get; set; }
        [Inject] ITieredPricingApi _tieredPricingApi { get; set; }
        [Inject] IStringLocalizer<ProductVariantSelector> _localizer { get; set; }

        [CascadingParameter] public ProductSelectionContext ProductSelectionContext { get; set; }

        /// <summary>
        /// Maps a variant Id to the cheapest price among its sub-variants' core products. It is
        /// filled in OnParametersSetAsync and read by GetVariantPrice, and a variant with no priced
        /// sub-variant has no entry.
        /// </summary>
        private Dictionary<int, decimal> _variantLowestSubVariantPrices = new Dictionary<int, decimal>();

        /// <summary>
        /// Evaluated on every access, so it follows whatever product the context currently holds.
        /// It is null when the context or its ProductSelection is null, which skips both rendering
        /// and the price lookup.
        /// </summary>
        private IEnumerable<EProductVariantResponse> _variants => ProductSelectionContext?.ProductSelection?.Product.EProductVariantInfos.OrderBy(x => x.DisplayOrder);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_variants == null)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "variant-selector");
            builder.AddAttribute(2, "b-ts1ybqa82m");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "variant-list");
            builder.AddAttribute(5, "b-ts1ybqa82m");

            foreach (var variant in _variants)
            {
                // A variant is listed when its core product is active and it is available, or
                // whenever it has sub-variants; for example, an unavailable variant with two
                // sub-variants still appears.
                if ((variant.IsCoreProductActive && !variant.Unavailable) || variant.EProductSubVariantInfos.Any())
                {
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "variant " + GetVariantClass(variant));
                    // The lambda captures this iteration's variant, so each row reports its own
                    // variant when clicked.
                    builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleVariantSelected(variant)));
                    builder.AddAttribute(9, "b-ts1ybqa82m");

                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "variant-description");
                    builder.AddAttribute(12, "b-ts1ybqa82m");
                    builder.OpenComponent<Text>(13);
                    builder.AddAttribute(14, "DisableMargin", true);
                    builder.AddAttribute(15, "Typography", Typography.Body1);
                    builder.AddAttribute(16, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.AddContent(17, variant.Name);
                        childBuilder.AddContent(18, " ");
                        childBuilder.AddContent(19, string.IsNullOrEmpty(variant.SubText) ? "" : "(" + variant.SubText + ")");
                    }));
                    builder.CloseComponent();

                    // When the description is null or empty, no age-group line is rendered under
                    // the name.
                    var ageGroupDescription = EProductVariantAgeGroupHelper.GetVariantAgeGroupRulesDescription(variant, _localizer);
                    if (!string.IsNullOrEmpty(ageGroupDescription))
                    {
                        builder.OpenComponent<Text>(20);
                        builder.AddAttribute(21, "DisableMargin", true);
                        builder.AddAttribute(22, "Typography", Typography.Body2);
                        builder.AddAttribute(23, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.AddContent(24, ageGroupDescription);
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();

                    // Tiered variants show "from" plus their computed price and show nothing when
                    // that price is zero or less. Other variants always show their Price, even
                    // when it is zero.
                    if (variant.IsTieredPriceProduct)
                    {
                        // Suppose the cache holds 12.50 for this variant and FromPrice is 15.00.
                        // The row then shows from 12.50, and it falls back to 15.00 only if there
                        // is no cache entry.
                        var price = GetVariantPrice(variant);
                        if (price > 0)
                        {
                            builder.OpenElement(25, "div");
                            builder.AddAttribute(26, "class", "variant-price");
                            builder.AddAttribute(27, "b-ts1ybqa82m");
                            builder.OpenComponent<Text>(28);
                            builder.AddAttribute(29, "Class", "variant-price-from");
                            builder.AddAttribute(30, "DisableMargin", true);
                            builder.AddAttribute(31, "ChildContent", (RenderFragment)(childBuilder =>
                            {
                                childBuilder.AddContent(32, "from");
                            }));
                            builder.CloseComponent();
                            builder.AddMarkupContent(33, " ");
                            builder.OpenComponent<Text>(34);
                            builder.AddAttribute(35, "Class", "variant-price-amount");
                            builder.AddAttribute(36, "DisableMargin", true);
                            builder.AddAttribute(37, "ChildContent", (RenderFragment)(childBuilder =>
                            {
                                childBuilder.AddContent(38, _cultureProvider.FormatCurrency(price));
                            }));
                            builder.CloseComponent();
                            builder.CloseElement();
                        }
                    }
                    else
                    {
                        builder.OpenElement(39, "div");
                        builder.AddAttribute(40, "class", "variant-price");
                        builder.AddAttribute(41, "b-ts1ybqa82m");
                        builder.OpenComponent<Text>(42);
                        builder.AddAttribute(43, "Class", "variant-price-amount");
                        builder.AddAttribute(44, "DisableMargin", true);
                        builder.AddAttribute(45, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.AddContent(46, _cultureProvider.FormatCurrency(variant.Price));
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Collects each distinct core product id across all variants' sub-variants; the result
            // is null when _variants is null.
            var subVariantCoreProductIds = _variants?.SelectMany(v => v.EProductSubVariantInfos.Select(sv => sv.CoreProductId)).Distinct().ToList();

            // Once any price is cached, later parameter sets return early, so the lookup runs once
            // per component instance. If the lookup returns no matching prices, the cache stays
            // empty and the call is repeated next time.
            if (_variantLowestSubVariantPrices.Any() || subVariantCoreProductIds == null || !subVariantCoreProductIds.Any())
                return;

            // A single batch call for all ids returns pairs of core product id and price.
            var lowestCorePrices = await _tieredPricingApi.GetLowestPricesForProducts(subVariantCoreProductIds);

            foreach (var variant in _variants)
            {
                var subVariantCoreIds = variant.EProductSubVariantInfos.Select(a => a.CoreProductId).ToHashSet();
                // Matches the returned prices to this variant's own sub-variants. For example,
                // sub-variants with core ids 7 and 9 priced 20 and 18 cache 18 for the variant.
                var subVariantLowestCorePrices = lowestCorePrices.Where(a => subVariantCoreIds.Contains(a.CoreProductId)).Select(a => a.Price);

                // The ContainsKey check keeps Add from throwing when two variants share an Id; the
                // first one wins.
                if (subVariantLowestCorePrices.Any() && !_variantLowestSubVariantPrices.ContainsKey(variant.Id))
                {
                    var lowestVariantPrice = subVariantLowestCorePrices.Min();
                    _variantLowestSubVariantPrices.Add(variant.Id, lowestVariantPrice);
                }
            }
        }

        private async Task HandleVariantSelected(EProductVariantResponse variant)
        {
            if (ProductSelectionContext != null)
                await ProductSelectionContext.HandleSelectVariant(variant);
        }

        /// <summary>
        /// Disabled takes precedence over selected. An unavailable variant that has sub-variants is
        /// never disabled and can still show as selected.
        /// </summary>
        private string GetVariantClass(EProductVariantResponse variant)
        {
            if (variant.Unavailable && !variant.EProductSubVariantInfos.Any())
            {
                return "disabled";
            }
            else if (variant.Id == ProductSelectionContext?.ProductSelection?.Variant?.Id)
            {
                return "selected";
            }
            else 
                return "";
        }

        /// <summary>
        /// Non-tiered variants always get Price. Tiered ones get the cached lowest sub-variant
        /// price, then FromPrice, then Price.
        /// </summary>
        private decimal GetVariantPrice(EProductVariantResponse variant)
        {
            if (variant.IsTieredPriceProduct)
            {
                // A tiered variant with sub-variants but no cache entry uses FromPrice or Price
                // instead. This happens, for example, on a render that occurs while
                // OnParametersSetAsync is still awaiting the pricing API.
                if (variant.EProductSubVariantInfos.Any() && _variantLowestSubVariantPrices.TryGetValue(variant.Id, out var lowestVariantPrice))
                    return lowestVariantPrice;
                else if (variant.FromPrice != null)
                    return variant.FromPrice.Value;
            }

            return variant.Price;
        }
    }
}
