using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

/// <summary>
/// The side panel shell that EvberelSlideOutProvider renders around the requested component. A
/// click on the backdrop or the Escape key cancels it; the content closes it through the cascaded
/// SlideoutInstance. With PushContent the page moves aside on wide screens instead of being covered.
/// </summary>
public partial class Slideout : ComponentBase
{
    [Parameter]
    public SlideOutRequest SlideOutRequest { get; set; }

    [Parameter]
    public SlideoutInstance SlideOutInstance { get; set; } = null!;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Set by the provider while the panel plays its closing animation.
    /// </summary>
    [Parameter]
    public bool Dismissing { get; set; }

    private ElementReference _element;

    private string _class => string.Join(' ', new[]
    {
        SlideOutRequest.PushContent ? "evberel-slide-out--push" : "",
        Dismissing ? "evberel-slide-out--dismissing" : ""
    }.Where(c => c.Length > 0));

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Focus lets the panel receive Escape without a click first.
            await _element.FocusAsync();
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private void OnKey(KeyboardEventArgs eventArgs)
    {
        if (eventArgs.Code?.ToLower() == "escape")
            Cancel();
    }

    private void Cancel() => SlideOutInstance?.Cancel?.Invoke();
}
