/*
 * Raises Opened once each time Open turns true, and re-arms when Open turns false.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public partial class AnimatedExpander : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public bool Open { get; set; }

    [Parameter]
    public EventCallback Opened { get; set; }

    /// <summary>
    /// For Open values true, true, false, true across parameter sets, Opened fires on the first and
    /// the fourth.
    /// </summary>
    private bool _openedSent;

    protected override async Task OnParametersSetAsync()
    {
        if (Open && !_openedSent)
        {
            _openedSent = true;
            await Opened.InvokeAsync();
        }
        else if (!Open && _openedSent)
        {
            _openedSent = false;
        }
    }
}
