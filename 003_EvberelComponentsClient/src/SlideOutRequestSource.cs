namespace Evberel.Components.Client;

/// <summary>
/// Carries a slide-out request to the provider together with the task source that the provider
/// completes when the panel closes.
/// </summary>
public class SlideOutRequestSource
{
    public SlideOutRequestSource(TaskCompletionSource<SlideOutResult> source, SlideOutRequest request)
    {
        Source = source;
        Request = request;
    }

    public TaskCompletionSource<SlideOutResult> Source { get; }
    public SlideOutRequest Request { get; }
}
