/*
 * Draws a grey loading placeholder shaped like a calendar. The header row is a 24px square, a
 * 140px bar and another square. Below it is a row of seven round 36px placeholders between two
 * squares, then a single 140px bar. Each piece is a Skeleton component placed through AddSkeleton.
 */
using Evberel.Ecommerce.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class CalendarSkeleton : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-evberel-grey p-2 p-sm-4 skeleton-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "gap-2 d-flex flex-column");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex justify-content-between mb-2");
        AddSkeleton(builder, 6, "24px", "24px");
        AddSkeleton(builder, 7, "24px", "140px");
        AddSkeleton(builder, 8, "24px", "24px");
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex gap-2 justify-content-between align-items-center");
        AddSkeleton(builder, 11, "24px", "24px");
        // There are seven circles, one per weekday column. Each wrapping div's 50% radius and
        // hidden overflow clip its square Skeleton into a circle.
        for (int day = 0; day < 7; day++)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "style", "border-radius: 50%; overflow: hidden;");
            AddSkeleton(builder, 14, "36px", "36px");
            builder.CloseElement();
        }
        AddSkeleton(builder, 15, "24px", "24px");
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex flex-row gap-2 mt-3");
        AddSkeleton(builder, 18, "24px", "140px");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps each Skeleton in a region keyed by the caller's sequence number, so every call can
    /// reuse the inner numbers 0 to 2 without clashing.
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
