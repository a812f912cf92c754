/*
 * Card component with optional title, content and extra content fragments.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public partial class Card : ComponentBase
{
    [Parameter]
    public RenderFragment? CardTitle { get; set; }

    [Parameter]
    public RenderFragment? CardContent { get; set; }

    [Parameter]
    public RenderFragment? AdditionalContent { get; set; }

    [Parameter]
    public bool PaddingDisabled { get; set; }

    [Parameter] 
    public bool ShowTitle { get; set; } = true;

    [Parameter]
    public string? Id { get; set; }

    /// <summary>
    /// Adds the padding class unless PaddingDisabled is true.
    /// </summary>
    private string _class => PaddingDisabled ? "" : "card__content--padding";
}
