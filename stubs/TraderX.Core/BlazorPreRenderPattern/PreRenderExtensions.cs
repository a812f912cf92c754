// Stand-in for the maker's framework (TraderX.Core): fetch once, whether prerendering or in the browser.
using Microsoft.AspNetCore.Components;

namespace TraderX.Core.BlazorPreRenderPattern;

public static class PreRenderExtensions
{
    /// <summary>
    /// Takes the value that a prerender persisted under <paramref name="key"/>; fetches it when
    /// there is none. The value is persisted again under the same key when the state is saved,
    /// through the returned subscription.
    /// </summary>
    public static async Task<PreRenderResult<T>> WithPreRenderSupport<T>(this PersistentComponentState state, Func<Task<T>> fetch, string key)
    {
        if (!state.TryTakeFromJson<T>(key, out var value))
            value = await fetch();
        var subscription = state.RegisterOnPersisting(() =>
        {
            state.PersistAsJson(key, value);
            return Task.CompletedTask;
        });
        return new PreRenderResult<T>(value, subscription);
    }
}
