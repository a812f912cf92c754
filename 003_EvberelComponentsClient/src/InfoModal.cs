/*
 * Renders a modal body of a subheading Title followed by a Text block holding Content.
 */
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;
public class InfoModal : ComponentBase
{
    [CascadingParameter] public ModalInstance Instance { get; set; } = null!;
    [Parameter] public string Title { get; set; } = null!;
    [Parameter] public string Content { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Text>(0);
        builder.AddAttribute(1, "Typography", Typography.Subheading1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(title => title.AddContent(3, Title)));
        builder.CloseComponent();

        builder.AddMarkupContent(4, "\r\n\r\n");
        builder.OpenComponent<Text>(5);
        // The MarkupString cast inserts Content as raw HTML, so its tags become elements instead
        // of being shown as escaped text.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, (MarkupString)Content)));
        builder.CloseComponent();
    }
}
