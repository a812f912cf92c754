/*
 * Shows a centred, muted heading with the given message and a secondary-styled Button below it
 * whose click runs the parent's OnRetry callback. The button label is RetryMessage, which falls
 * back to the localized text "Try again later" when the parent supplies none.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class TaskFailedWarning : ComponentBase
{
    [Parameter] public string Message { get; set; }
    [Parameter] public string RetryMessage { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnRetry { get; set; }

    [Inject] private IStringLocalizer<TaskFailedWarning> _localizer { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The default is applied once, at initialization; if a parent later passes null
        // explicitly, the label renders empty because this line does not run again.
        RetryMessage ??= _localizer["Try again later"];
        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "text-center p-5 text-muted");
        __builder.OpenElement(2, "h4");
        __builder.AddContent(3, Message);
        __builder.CloseElement();
        __builder.AddMarkupContent(4, "\r\n    ");
        __builder.OpenComponent<Evberel.Components.Client.Button>(5);
        __builder.AddAttribute(6, "Variant", Evberel.Components.Client.Variant.Secondary);
        __builder.AddAttribute(7, "CssClass", "py-1");
        // Forwards the parent's OnRetry, so a click runs the parent's handler; when no OnRetry is
        // set, the callback has no delegate and the click does nothing.
        __builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRetry));
        __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddContent(10, RetryMessage);
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
