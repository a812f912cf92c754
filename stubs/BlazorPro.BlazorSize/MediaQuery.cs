// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: tells whether a CSS media query matches, through @bind-Matches.
using Microsoft.AspNetCore.Components;

namespace BlazorPro.BlazorSize;

/// <summary>
/// Renders nothing. Must sit inside a MediaQueryList; it reports the current match after its first
/// render and again each time the browser's answer changes.
/// </summary>
public class MediaQuery : ComponentBase, IAsyncDisposable
{
    [CascadingParameter] private MediaQueryList MediaQueryList { get; set; }

    /// <summary>
    /// The media query text, e.g. "(max-width: 767.98px)".
    /// </summary>
    [Parameter] public string Media { get; set; }

    [Parameter] public bool Matches { get; set; }

    [Parameter] public EventCallback<bool> MatchesChanged { get; set; }

    // The media text this component is registered under, so a change of Media can re-register.
    private string _registeredMedia;
    private bool _rendered;

    protected override void OnInitialized()
    {
        if (MediaQueryList is null)
            throw new InvalidOperationException($"{nameof(MediaQuery)} must be placed inside a {nameof(MediaQueryList)}.");
    }

    protected override async Task OnParametersSetAsync()
    {
        // Registration needs the browser, so it waits for the first render; after that a new
        // Media text moves this component to the matching listener.
        if (_rendered && Media != _registeredMedia)
            await RegisterAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _rendered = true;
            await RegisterAsync();
        }
    }

    private async Task RegisterAsync()
    {
        if (_registeredMedia is not null)
            await MediaQueryList.RemoveQueryAsync(this, _registeredMedia);

        _registeredMedia = Media;
        if (!string.IsNullOrWhiteSpace(Media))
            await MediaQueryList.AddQueryAsync(this);
    }

    internal async Task SetMatchesAsync(bool matches)
    {
        if (matches == Matches)
            return;

        Matches = matches;
        await MatchesChanged.InvokeAsync(matches);
    }

    public async ValueTask DisposeAsync()
    {
        if (MediaQueryList is not null)
            await MediaQueryList.RemoveQueryAsync(this, _registeredMedia);
    }
}
