using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// An option of a SelectInput. Its value is written the way the select's binding formats the bound
/// value, so the matching option shows as selected; a null value gives "" (e.g. a hidden
/// "please select" entry).
/// </summary>
public partial class SelectInputOption<TValue> : ComponentBase
{
    [Parameter]
    public TValue Value { get; set; } = default!;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Other option attributes, e.g. hidden or disabled.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

    private string _value => BindConverter.FormatValue(Value)?.ToString() ?? string.Empty;
}
