/*
 * Renders the event series picker for the cascaded selection, but only once the selection has a
 * variant. The picker receives the variant's series list, the current selection, and the product
 * and variant ids. It reports a picked id to HandleEventSeriesSelected, which resolves the id
 * against the same EventSeries list and forwards the match to the context.
 */
namespace Evberel.Ecommerce.Client.Pages.Shop.ProductSelection
{
    public partial class ProductEventSeriesSelector
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (_productSelection?.Variant is not null)
            {
                // The wrapper div gives the picker a CSS hook through the
                // product-event-series-selector class.
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "product-event-series-selector");
                __builder.OpenComponent<global::Evberel.Ecommerce.Client.Pages.Shop.Components.EventSeriesSelector>(2);
                __builder.AddAttribute(3, "ExpandCards", true);
                // ProductId is the variant's CoreProductId, not the parent product's Id.
                __builder.AddAttribute(4, "ProductId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(
                                _productSelection.Variant.CoreProductId
                ));
                // The callback takes a nullable id. A null or unmatched id is ignored by the
                // handler.
                __builder.AddAttribute(5, "OnEventSelection", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Int32>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Int32>>(this, new System.Func<System.Nullable<System.Int32>, System.Threading.Tasks.Task>(HandleEventSeriesSelected))));
                __builder.AddAttribute(6, "ProductName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                            _productSelection.Product.Name
                ));
                __builder.AddAttribute(7, "VariantId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(
                                _productSelection.Variant.Id
                ));
                __builder.AddAttribute(8, "EventSeriesList", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Evberel.Ecommerce.ViewModel.Shared.Models.Product.EventSeriesResponse>>(
                                       _productSelection.Variant.EventSeries
                ));
                // Shows the context's current choice, so a selection made here appears after the
                // context updates and re-renders.
                __builder.AddAttribute(9, "SelectedEventSeries", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.Product.EventSeriesResponse>(
                                                _productSelection.EventSeriesSelection
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }
    }
}
