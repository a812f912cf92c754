/*
 * Lays out one product line as a div holding a description block, then price and quantity-adjuster
 * blocks whose presence and order depend on Mode and Editing. An optional additional-info div
 * follows after it. All content comes from the caller's render fragments; the component only
 * arranges them and adds CSS classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.Components.Helpers
{
    public class ProductLineTemplate : ComponentBase
    {
        [Parameter] 
        public ProductLineTemplateMode Mode { get; set; }

        [Parameter]
        public RenderFragment Description { get; set; }
        
        [Parameter]
        public RenderFragment Adjuster { get; set; }

        [Parameter]
        public RenderFragment Price { get; set; }

        [Parameter] 
        public bool Editing { get; set; }

        [Parameter]
        public bool Compact { get; set; }

        [Parameter] 
        public RenderFragment AdditionalInfo { get; set; }

        [Parameter]
        public bool ShowAdditionalInfo { get; set; } = true;

        private int _actionsColumnWidth => (Mode == ProductLineTemplateMode.Basket ? 2 : 4);
        private int _pricesColumnWidth => (Mode == ProductLineTemplateMode.Basket ? 4 : (Editing ? 2 : 6));

        private string _detailsClass => Compact ? "" : "";
        private string _actionsClass => Compact ? "" : "";
        private string _priceClass => Compact ? "" : "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "product-review-line");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", _detailsClass + " title justify-content-center");
            // The description is rendered whatever the Mode.
            builder.AddContent(6, Description);
            builder.CloseElement();

            // Basket mode puts the price before the adjuster; Review shows the adjuster only while
            // Editing, then the price; any other Mode renders just the description.
            if (Mode == ProductLineTemplateMode.Basket)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", _priceClass + " price");
                builder.AddContent(10, Price);
                builder.CloseElement();

                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", _actionsClass + " quantity-stepper");
                builder.AddContent(15, Adjuster);
                builder.CloseElement();
            }
            else if (Mode == ProductLineTemplateMode.Review)
            {
                // In Review mode the adjuster div is left out entirely, not hidden, while Editing
                // is false.
                if (Editing)
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", _actionsClass + " quantity-stepper");
                    builder.AddContent(19, Adjuster);
                    builder.CloseElement();
                }

                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", _priceClass + " price");
                builder.AddContent(23, Price);
                builder.CloseElement();
            }
            // Closing the line div here makes the additional info a sibling after the line rather
            // than part of it.
            builder.CloseElement();

            // Shown only when a fragment is supplied and ShowAdditionalInfo, which defaults to
            // true, has not been set to false.
            if (AdditionalInfo != null && ShowAdditionalInfo)
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "additional-info-container");
                builder.AddContent(27, AdditionalInfo);
                builder.CloseElement();
            }
        }
    }
}
