// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: loads the package's script module once per scope.
using Microsoft.JSInterop;

namespace BlazorPro.BlazorSize;

internal sealed class BlazorSizeScript : IAsyncDisposable
{
    private const string ModulePath = "./_content/BlazorPro.BlazorSize/blazorSize.js";

    private readonly IJSRuntime _jsRuntime;
    private Task<IJSObjectReference> _module;

    public BlazorSizeScript(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public Task<IJSObjectReference> GetModuleAsync() =>
        _module ??= _jsRuntime.InvokeAsync<IJSObjectReference>("import", ModulePath).AsTask();

    public async ValueTask DisposeAsync()
    {
        if (_module is { IsCompletedSuccessfully: true })
        {
            try
            {
                await _module.Result.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // The browser side is already gone.
            }
        }
    }
}
