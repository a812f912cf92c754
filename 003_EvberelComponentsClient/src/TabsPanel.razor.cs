/*
 * Supplies one tab's label and content to the enclosing Tabs. It registers with Tabs on
 * initialization and renders its content only while Tabs reports it as the active panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;

public partial class TabsPanel : ComponentBase
{
    [CascadingParameter]
    Tabs? Parent { get; set; }

    [Parameter]
    public string? Label { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a cascading Tabs, Parent is null and the panel renders nothing.
        if (Parent?.ActivePanel == this)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        Parent?.AddPanel(this);
    }
}
