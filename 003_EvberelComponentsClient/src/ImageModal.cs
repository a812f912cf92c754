/*
 * Renders a single img with class image-modal, using MobileImageSource as its src and AltText as
 * its alt text. The ModalInstance cascades from the surrounding modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;

public class ImageModal : ComponentBase
{
    [CascadingParameter] public ModalInstance Instance { get; set; } = null!;

    [Parameter] public string MobileImageSource { get; set; } = null!;
    [Parameter] public string DesktopImageSource { get; set; } = null!;
    [Parameter] public string AltText { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "img");
        builder.AddAttribute(1, "class", "image-modal");
        builder.AddAttribute(2, "src", MobileImageSource);
        builder.AddAttribute(3, "alt", AltText);
        builder.CloseElement();
    }
}
