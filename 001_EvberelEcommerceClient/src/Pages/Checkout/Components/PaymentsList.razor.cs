/*
 * Emits only a styled ul container around the parent's ChildContent, so the child content must
 * supply its own li items.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public class PaymentsList : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; } = default!;

    [Inject] private IStringLocalizer<PaymentsList> _localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "mx-0 px-0 pt-2");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
