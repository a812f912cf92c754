/*
 * Draws a white loading placeholder shaped like an event card. It has a 24px square beside a
 * full-width bar, then two 140px bars side by side, then one 140px bar aligned to the right. Each
 * piece is a Skeleton component placed through this class's own AddSkeleton.
 */
using Evberel.Ecommerce.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class EventSkeleton : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-white p-2 p-sm-4 skeleton-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "gap-2 d-flex flex-column");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex gap-2");
        AddSkeleton(builder, 6, "24px", "24px");
        AddSkeleton(builder, 7, "24px", "100%");
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-row gap-2");
        AddSkeleton(builder, 10, "24px", "140px");
        AddSkeleton(builder, 11, "24px", "140px");
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-flex justify-content-end");
        AddSkeleton(builder, 14, "24px", "140px");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The region around each Skeleton lets every call reuse the inner sequence numbers 0 to 2
    /// without clashing with the caller's numbers.
    /// </summary>
    private static void AddSkeleton(RenderTreeBuilder builder, int sequence, string height, string width)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Skeleton>(0);
        builder.AddAttribute(1, "Height", height);
        builder.AddAttribute(2, "Width", width);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
