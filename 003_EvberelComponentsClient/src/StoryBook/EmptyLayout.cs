/*
 * Layout that renders only the page body, adding no wrapping markup.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client.StoryBook;

public class EmptyLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The body is the only content frame, at sequence 0.
        __builder.AddContent(0, this.Body);
    }
}
