// Stand-in for the maker's framework (TraderX.Core): a value from WithPreRenderSupport and the
// subscription that persists it.
using Microsoft.AspNetCore.Components;

namespace TraderX.Core.BlazorPreRenderPattern;

public class PreRenderResult<T>
{
    private readonly PersistingComponentStateSubscription _subscription;

    public PreRenderResult(T value, PersistingComponentStateSubscription subscription)
    {
        Value = value;
        _subscription = subscription;
    }

    public T Value { get; }

    /// <summary>
    /// Hands the subscription to the caller, who disposes it, and gives the value.
    /// </summary>
    public T AssignSubscription(ref PersistingComponentStateSubscription subscription)
    {
        subscription = _subscription;
        return Value;
    }
}
