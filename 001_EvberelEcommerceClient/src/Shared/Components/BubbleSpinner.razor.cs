/*
 * Renders a loading spinner as a container div with a size-specific class, holding a number of
 * bubble divs whose inner div is styled by ColorClass. Small draws 8 bubbles and Large draws 14;
 * Medium, or any other value, falls to the default of 12 with only the base class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.Components
{
    public class BubbleSpinner : ComponentBase
    {
        public enum SpinnerSize
        {
            Small,
            Medium,
            Large
        }

        [Parameter]
        public SpinnerSize Size { get; set; }

        [Parameter]
        public string ColorClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            switch (Size)
            {
                case SpinnerSize.Small:
                    RenderSpinner(builder, "evberel-spinner evberel-spinner--small", 8);
                    break;
                case SpinnerSize.Large:
                    RenderSpinner(builder, "evberel-spinner evberel-spinner--large", 14);
                    break;
                default:
                    RenderSpinner(builder, "evberel-spinner", 12);
                    break;
            }
        }

        private void RenderSpinner(RenderTreeBuilder builder, string spinnerClass, int bubbleCount)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", spinnerClass);

            // Each bubble is a wrapper div around an inner div, and the sequence numbers repeat on
            // each pass, as the render tree expects for markup built in a loop.
            for (int i = 0; i < bubbleCount; i++)
            {
                builder.OpenElement(2, "div");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", ColorClass);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
