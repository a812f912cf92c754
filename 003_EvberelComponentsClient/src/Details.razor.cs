/*
 * Renders a collapsible HTML details element: its summary row shows an icon beside the Summary
 * fragment, and the Content fragment follows as body text. Both fragments come from the parent as
 * parameters. Each is wrapped in a Text component, so its styling follows the Typography values
 * set here.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public class Details : ComponentBase 
{
    [Parameter]
    public RenderFragment Summary { get; set; }

    [Parameter]
    public RenderFragment Content { get; set; }

    /// <summary>
    /// The numbers passed to each call are fixed sequence positions that Blazor uses to diff
    /// successive renders. They must stay constant and increase in source order, so new calls need
    /// new numbers rather than renumbering the existing ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "details");

        __builder.OpenElement(1, "summary");

        // The flex wrapper keeps the icon and the summary text on one line, with a gap between
        // them.
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "d-flex align-items-center gap-2");

        __builder.OpenComponent<Icon>(4);
        __builder.AddAttribute(5, "Markup", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck("<path d=\"M1 12C1 5.925 5.925 1 12 1s11 4.925 11 11-4.925 11-11 11S1 18.075 1 12Zm1.76 0c0 5.101 4.139 9.24 9.24 9.24s9.24-4.14 9.24-9.24S17.1 2.76 12 2.76 2.76 6.9 2.76 12Z\" fill=\"currentColor\"/> <path d=\"M10.815 7.656a1.185 1.185 0 1 0 2.37 0 1.185 1.185 0 0 0-2.37 0Zm1.777 2.764h-1.184a.198.198 0 0 0-.198.198v6.713c0 .109.089.198.198.198h1.184a.198.198 0 0 0 .198-.198v-6.713a.198.198 0 0 0-.198-.198Z\" fill=\"currentColor\"/>"));
        __builder.AddAttribute(6, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(18));
        __builder.CloseComponent();

        __builder.AddMarkupContent(7, "\r\n            ");

        __builder.OpenComponent<Text>(8);
        __builder.AddAttribute(9, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Evberel.Components.Client.Typography.Label2));
        __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(11, Summary);
        }
        ));
        __builder.CloseComponent();

        __builder.CloseElement();

        __builder.CloseElement();

        // Content comes after the summary but still inside details, because the outer element is
        // closed only at the end, so the browser hides it while the element is collapsed.
        __builder.AddMarkupContent(12, "\r\n    ");

        __builder.OpenComponent<Text>(13);
        __builder.AddAttribute(14, "Class", "pt-1");
        __builder.AddAttribute(15, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
        __builder.AddAttribute(16, "Typography", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Evberel.Components.Client.Typography.Body));
        __builder.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(18, Content);
        }
        ));
        __builder.CloseComponent();

        __builder.CloseElement();
    }
}
