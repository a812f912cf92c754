/*
 * Renders a modal body with a heading from Title, a content block from Content, and a
 * right-aligned button that dismisses the surrounding modal through the cascaded Instance. The
 * tree is built by hand in BuildRenderTree, so the markup order and sequence numbers live in code
 * rather than in a template.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals;

public class ProductHUDModal : ComponentBase
{
    [CascadingParameter]
    public ModalInstance Instance { get; set; }
    [Parameter]
    public string? Title { get; set; }
    [Parameter]
    public string? Content { get; set; }
    [Inject]
    private IStringLocalizer<ProductHUDModal> _localizer { get; set; } = null!;
    
    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match each frame across renders;
    /// they must stay unique and increasing, including inside the child-content lambdas.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex flex-column gap-3");
        __builder.AddAttribute(2, "b-furse07nqo");
        __builder.OpenComponent<Text>(3);
        __builder.AddAttribute(4, "Typography", (object) Typography.H5);
        __builder.AddAttribute(5, "Class", "evberel-text--primary hud-modal__title");
        __builder.AddAttribute(6, "ChildContent", (RenderFragment) ((__builder2) =>
        {
            __builder2.AddContent(7, Title);
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(8, "\r\n\r\n    ");
        __builder.OpenComponent<Text>(9);
        __builder.AddAttribute(10, "Class", "hud-modal__content pb-3");
        __builder.AddAttribute(11, "ChildContent", (RenderFragment) ((__builder2) =>
        {
            // Content is cast to MarkupString, so it is inserted as raw HTML rather than escaped
            // text.
            __builder2.AddContent(12, (MarkupString) Content);
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(13, "\r\n\r\n");
        __builder.OpenElement(14, "div");
        __builder.AddAttribute(15, "class", "d-flex justify-content-end");
        __builder.AddAttribute(16, "b-furse07nqo");
        __builder.OpenComponent<Button>(17);
        __builder.AddAttribute(18, "CssClass", "hud-modal__button");
        // The button's only action is Instance.Cancel, so this component needs a modal host that
        // cascades a ModalInstance.
        __builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
        __builder.AddAttribute(20, "Variant", (object) Variant.Filled);
        __builder.AddAttribute(21, "ChildContent", (RenderFragment) ((__builder2) =>
        {
            // The label comes from the localizer's "Ok" entry; if that resource is missing, the
            // key itself is shown.
            __builder2.AddContent(22, (string) _localizer["Ok"]);
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
