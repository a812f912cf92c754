namespace Evberel.Components.Client;

/// <summary>
/// Carries a modal request to the provider together with the task source that the provider
/// completes when the modal closes.
/// </summary>
public class ModalRequestSource
{
    public ModalRequestSource(TaskCompletionSource<ModalResult> source, ModalRequest request)
    {
        Source = source;
        Request = request;
    }

    public TaskCompletionSource<ModalResult> Source { get; }
    public ModalRequest Request { get; }
}
