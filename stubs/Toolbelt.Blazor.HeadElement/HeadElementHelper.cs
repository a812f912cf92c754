// Stand-in for the Toolbelt.Blazor.HeadElement package: writes meta tags into the document head
// (wwwroot/headElement.js).
using Microsoft.JSInterop;

namespace Toolbelt.Blazor.HeadElement;

public class HeadElementHelper : IAsyncDisposable
{
    private readonly IJSRuntime _js;
    private Task<IJSObjectReference> _module;

    public HeadElementHelper(IJSRuntime js)
    {
        _js = js;
    }

    /// <summary>
    /// Sets the content of the meta tag whose <paramref name="attribute"/> ("name" or "property")
    /// is <paramref name="key"/>, adding the tag when the head has none, and gives the content it
    /// had before (null when it was added).
    /// </summary>
    public async Task<string> SetMetaAsync(string attribute, string key, string content)
    {
        var module = await Module();
        return await module.InvokeAsync<string>("setMeta", attribute, key, content);
    }

    /// <summary>
    /// Puts back what SetMetaAsync found: the earlier content, or no tag at all.
    /// </summary>
    public async Task RestoreMetaAsync(string attribute, string key, string previousContent)
    {
        var module = await Module();
        await module.InvokeVoidAsync("restoreMeta", attribute, key, previousContent);
    }

    private Task<IJSObjectReference> Module() =>
        _module ??= _js.InvokeAsync<IJSObjectReference>("import", "./_content/Toolbelt.Blazor.HeadElement/headElement.js").AsTask();

    public async ValueTask DisposeAsync()
    {
        if (_module == null)
            return;
        try
        {
            await (await _module).DisposeAsync();
        }
        catch (JSDisconnectedException)
        {
        }
    }
}
