namespace Evberel.Components.Client;

/// <summary>
/// How a modal ended: the object its content closed it with, or Cancelled with a null Result when
/// it was cancelled or dismissed.
/// </summary>
public class ModalResult
{
    public ModalResult(object result, bool cancelled)
    {
        Result = result;
        Cancelled = cancelled;
    }

    public object Result { get; }
    public bool Cancelled { get; }
}
