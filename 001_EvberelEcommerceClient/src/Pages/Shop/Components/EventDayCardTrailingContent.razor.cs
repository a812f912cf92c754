/*
 * Shows a localized "from" label followed by a price that the injected ICultureProvider formats as
 * currency, for the trailing side of an event day card. Price is marked EditorRequired, so a
 * caller that omits it gets a design-time warning; if it stays unset it is 0 and the formatted
 * value of 0 is shown.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class EventDayCardTrailingContent : ComponentBase
{
    [Inject] private ICultureProvider _cultureProvider { get; set; }
    [Inject] private IStringLocalizer<EventDayCardTrailingContent> _localizer { get; set; }
    [Parameter, EditorRequired] public decimal Price { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-center event-card-trailing-content");
        builder.OpenElement(2, "span");
        builder.AddContent(3, _localizer["from"].Value);
        builder.CloseElement();
        // The price sits inside a Text component with its margin turned off.
        builder.OpenComponent<Text>(4);
        builder.AddAttribute(5, "DisableMargin", true);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(7, _cultureProvider.FormatCurrency(Price));
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
