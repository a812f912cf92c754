namespace Evberel.Components.Client;

/// <summary>
/// How a slide-out ended: the object its content closed it with, or Cancelled with a null Result.
/// </summary>
public class SlideOutResult
{
    public SlideOutResult(object result, bool cancelled)
    {
        Result = result;
        Cancelled = cancelled;
    }

    public object Result { get; }
    public bool Cancelled { get; }
}
