using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;

/// <summary>
/// A single-line text field in the shared input wrapper. The bound value changes when the field
/// is committed (change event); OnKeyUpCallback reports the text while typing, debounced.
/// </summary>
public partial class TextInput : BaseInput<string>
{
    [Parameter]
    public string? Placeholder { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool Readonly { get; set; }

    [Parameter]
    public int? MaxLength { get; set; }

    [Parameter]
    public bool HideValidationMessage { get; set; }

    /// <summary>
    /// Raised with the current text once typing has paused for DebounceTime milliseconds.
    /// </summary>
    [Parameter]
    public EventCallback<string> OnKeyUpCallback { get; set; }

    [Parameter]
    public int DebounceTime { get; set; } = DebouncerExtensions.DefaultDebouncerTimer;

    private ElementReference _input;
    private string? _typedText;
    private DebouncerCallback<string>? _keyUpDebouncer;
    private int _debouncerTime;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        if (_keyUpDebouncer == null || _debouncerTime != DebounceTime)
        {
            _debouncerTime = DebounceTime;
            // The debouncer fires on a timer thread, so the callback is marshalled back to the
            // renderer before it reaches the host.
            _keyUpDebouncer = new DebouncerCallback<string>(text => InvokeAsync(() => OnKeyUpCallback.InvokeAsync(text)), DebounceTime);
        }
    }

    public async Task Focus() => await _input.FocusAsync();

    private void HandleChange(ChangeEventArgs e)
    {
        CurrentValueAsString = e.Value?.ToString();
        _typedText = null;
    }

    private void HandleInput(ChangeEventArgs e)
    {
        _typedText = e.Value?.ToString();
    }

    private void HandleKeyUp(KeyboardEventArgs e)
    {
        if (!OnKeyUpCallback.HasDelegate)
            return;

        // Before any input event the field still shows the bound value.
        _keyUpDebouncer!.Invoke(_typedText ?? CurrentValueAsString);
    }

    protected override bool TryParseValueFromString(string? value, out string result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        result = value!;
        validationErrorMessage = null;
        return true;
    }
}
