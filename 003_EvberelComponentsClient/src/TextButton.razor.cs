using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A button drawn as plain text, for secondary actions next to other content.
/// </summary>
public partial class TextButton : ComponentBase
{
    [Parameter]
    public string? Text { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    /// <summary>
    /// Passed to the Text element, e.g. to align the label.
    /// </summary>
    [Parameter]
    public string? TextClass { get; set; }
}
