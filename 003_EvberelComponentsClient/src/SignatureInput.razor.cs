using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Evberel.Components.Client;

/// <summary>
/// A pad the user signs on with mouse, pen or finger. The value is the drawing as a PNG data URL
/// (usable as an img src), set after each stroke; it is null until something is drawn and again
/// after clearing.
/// </summary>
public partial class SignatureInput : BaseInput<string>, IAsyncDisposable
{
    private const string ModulePath = "/_content/Evberel.Components.Client/Components/Molecules/SignatureInput.razor.js";

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = null!;

    private ElementReference _canvas;
    private IJSObjectReference? _jsModule;
    private DotNetObjectReference<SignatureInput>? _dotNetReference;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _dotNetReference = DotNetObjectReference.Create(this);
            _jsModule = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", ModulePath);
            // An existing signature is drawn back onto the pad, so editing keeps it.
            await _jsModule.InvokeVoidAsync("initSignaturePad", _canvas, _dotNetReference, CurrentValue);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Called by the script when a stroke ends.
    /// </summary>
    [JSInvokable]
    public void SignatureChanged(string dataUrl)
    {
        CurrentValue = dataUrl;
        StateHasChanged();
    }

    private async Task Clear()
    {
        if (_jsModule != null)
            await _jsModule.InvokeVoidAsync("clearSignaturePad", _canvas);

        CurrentValue = null;
    }

    protected override bool TryParseValueFromString(string? value, out string result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        result = value!;
        validationErrorMessage = null;
        return true;
    }

    public async ValueTask DisposeAsync()
    {
        if (_jsModule != null)
        {
            try
            {
                await _jsModule.InvokeVoidAsync("disposeSignaturePad", _canvas);
                await _jsModule.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // The page is already gone, and the script with it.
            }
        }
        _dotNetReference?.Dispose();

        // The renderer calls only DisposeAsync when a component has it, so the input's own
        // clean-up (leaving the EditContext) is run from here.
        ((IDisposable)this).Dispose();
    }
}
