/*
 * Lists the products bundled with the variant chosen in the cascading ProductSelectionContext. It
 * takes the variant's component products that do not allow reservation, orders them by
 * DisplayOrder and shows each as an EventSelectorAccordionHeader marked as selected but with no
 * selection of its own. A localized heading naming the product and variant sits above them.
 * Nothing renders when there is no context, no variant or no such product.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection.Components;

[Layout(typeof(CheckoutLayout))]
public class IncludedWithProduct : ComponentBase
{
    [CascadingParameter] public ProductSelectionContext ProductSelectionContext { get; set; }
    [Inject] private IStringLocalizer<IncludedWithProduct> _localizer { get; set; }

    private ProductSelectionState _productSelection => ProductSelectionContext?.ProductSelection;
    private string _productName => _productSelection?.Product.Name;
    private string _variantName => _productSelection?.Variant?.Name;
    /// <summary>
    /// The property rebuilds the query on every read, and the query is deferred, so it runs again
    /// each time it is enumerated.
    /// </summary>
    private IEnumerable<EProductComponentResponse> _includedProducts => _productSelection?.Variant?.ComponentProducts
                .Where(x => x.AllowReservation == false).OrderBy(x => x.DisplayOrder);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The property is read once into a local, but Any and the foreach still each enumerate the
        // same deferred query.
        var includedProducts = _includedProducts;
        if (includedProducts == null || !includedProducts.Any())
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.OpenComponent<Text>(1);
        builder.AddAttribute(2, "DisableMargin", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            // The heading fills {0} with the product name and {1} with the variant name, for
            // example "Included with A (B)".
            content.AddContent(4, _localizer["Included with {0} ({1})", _productName, _variantName].Value);
        }));
        builder.CloseComponent();
        builder.CloseElement();

        foreach (var includedProduct in includedProducts)
        {
            builder.OpenComponent<EventSelectorAccordionHeader>(5);
            builder.AddAttribute(6, "ProductName", includedProduct.Description);
            builder.AddAttribute(7, "HasSelection", false);
            builder.AddAttribute(8, "ShowAsSelected", true);
            builder.CloseComponent();
        }
    }
}
