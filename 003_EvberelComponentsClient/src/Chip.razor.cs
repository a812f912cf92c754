/*
 * Renders a removable chip as a small Button holding the content text, with a trailing IconButton
 * drawn from inline SVG markup. Only that trailing icon raises OnChipClicked; the Button itself
 * gets no OnClick, so clicks on the text do nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace Evberel.Components.Client
{
    public class Chip : ComponentBase
    {
        [Parameter]
        public string Content { get; set; }
        [Parameter]
        public EventCallback OnChipClicked { get; set; }

        /// <summary>
        /// Wrapping the parent's callback lets it be passed to IconButton as a MouseEventArgs
        /// callback whose arguments are dropped.
        /// </summary>
        private async Task HandleChipClicked()
        {
            await OnChipClicked.InvokeAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(0);
            // Only Size is set, and Variant stays at its default, so the chip's look is the
            // Button's small class for the default variant.
            builder.AddAttribute(1, "Size", ButtonSize.Small);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<Text>(3);
                contentBuilder.AddAttribute(4, "DisableMargin", true);
                contentBuilder.AddAttribute(5, "Typography", Typography.Label3);
                contentBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(7, Content)));
                contentBuilder.CloseComponent();
            }));
            builder.AddAttribute(8, "Trailing", (RenderFragment)(trailingBuilder =>
            {
                trailingBuilder.OpenComponent<IconButton>(9);
                trailingBuilder.AddAttribute(10, "Size", 12);
                trailingBuilder.AddAttribute(11, "Markup", "<path fill=\"none\" d=\"M0 0h24v24H0z\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"m6 17.998 12-12m0 12-12-12\"/>");
                trailingBuilder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChipClicked));
                trailingBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
