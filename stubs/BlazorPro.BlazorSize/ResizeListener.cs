// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: IResizeListener over the browser's resize event.
using Microsoft.JSInterop;

namespace BlazorPro.BlazorSize;

internal sealed class ResizeListener : IResizeListener, IAsyncDisposable
{
    private const int ThrottleMilliseconds = 200;

    private readonly BlazorSizeScript _script;
    private readonly string _id = Guid.NewGuid().ToString("N");
    private DotNetObjectReference<ResizeListener> _reference;
    private EventHandler<BrowserWindowSize> _onResized;
    private bool _listening;
    // Start and stop calls run one after another in the order they were asked for.
    private Task _pending = Task.CompletedTask;

    public ResizeListener(BlazorSizeScript script)
    {
        _script = script;
    }

    public event EventHandler<BrowserWindowSize> OnResized
    {
        add
        {
            _onResized += value;
            _pending = UpdateAsync(_pending);
        }
        remove
        {
            _onResized -= value;
            _pending = UpdateAsync(_pending);
        }
    }

    [JSInvokable]
    public void RaiseOnResized(BrowserWindowSize size) => _onResized?.Invoke(this, size);

    private async Task UpdateAsync(Task previous)
    {
        try
        {
            await previous;
        }
        catch
        {
            // A failed earlier call does not stop this one.
        }

        bool wanted = _onResized != null;
        if (wanted == _listening)
            return;

        var module = await _script.GetModuleAsync();
        if (wanted)
        {
            _reference ??= DotNetObjectReference.Create(this);
            await module.InvokeVoidAsync("startResizeListener", _id, _reference, ThrottleMilliseconds);
        }
        else
        {
            await module.InvokeVoidAsync("stopResizeListener", _id);
        }
        _listening = wanted;
    }

    public async ValueTask DisposeAsync()
    {
        _onResized = null;
        try
        {
            await UpdateAsync(_pending);
        }
        catch (JSDisconnectedException)
        {
        }
        _reference?.Dispose();
    }
}
