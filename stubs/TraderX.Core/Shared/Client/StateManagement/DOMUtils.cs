// Stand-in for the maker's framework (TraderX.Core): page scrolling helpers (wwwroot/domUtils.js).
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TraderX.Core.Shared.Client.StateManagement;

public class DOMUtils : IAsyncDisposable
{
    private readonly IJSRuntime _js;
    private IJSObjectReference _module;

    public DOMUtils(IJSRuntime js)
    {
        _js = js;
    }

    /// <summary>
    /// Scrolls the page smoothly so that the element's top sits at the top of the window plus
    /// <paramref name="offset"/> pixels (a negative offset stops short of the element).
    /// </summary>
    public async Task ScrollToElement(ElementReference element, int offset)
    {
        _module ??= await _js.InvokeAsync<IJSObjectReference>("import", "./_content/TraderX.Core/domUtils.js");
        await _module.InvokeVoidAsync("scrollToElement", element, offset);
    }

    public async ValueTask DisposeAsync()
    {
        if (_module != null)
        {
            try
            {
                await _module.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
            }
        }
    }
}
