using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

/// <summary>
/// A thin strip that shows a running bar while Loading is true. The strip keeps its height when
/// idle, so content below it does not move when loading starts or stops.
/// </summary>
public partial class LoadingBar : ComponentBase, IDisposable
{
    [Parameter]
    public bool Loading { get; set; }

    /// <summary>
    /// Milliseconds to wait after Loading turns true before the bar shows, so short loads do not
    /// flash it. 0 shows it at once.
    /// </summary>
    [Parameter]
    public int Delay { get; set; }

    /// <summary>
    /// Extra class on the strip, e.g. to match the background of the card it sits in.
    /// </summary>
    [Parameter]
    public string? ContainerClass { get; set; }

    private bool _loading;
    private bool _visible;
    private CancellationTokenSource? _delay;

    protected override void OnParametersSet()
    {
        if (Loading == _loading)
            return;

        _loading = Loading;
        CancelDelay();

        if (!Loading)
        {
            _visible = false;
        }
        else if (Delay <= 0)
        {
            _visible = true;
        }
        else
        {
            _delay = new CancellationTokenSource();
            _ = ShowAfterDelay(_delay.Token);
        }
    }

    private async Task ShowAfterDelay(CancellationToken cancellationToken)
    {
        try
        {
            await Task.Delay(Delay, cancellationToken);
        }
        catch (TaskCanceledException)
        {
            // Loading ended, or the bar went away, before the delay ran out.
            return;
        }

        _visible = true;
        await InvokeAsync(StateHasChanged);
    }

    private void CancelDelay()
    {
        _delay?.Cancel();
        _delay?.Dispose();
        _delay = null;
    }

    public void Dispose() => CancelDelay();
}
