// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: MediaQuery components with the same media text share one browser listener.
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BlazorPro.BlazorSize;

public partial class MediaQueryList : ComponentBase, IAsyncDisposable
{
    [Inject] private BlazorSizeScript _script { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    private readonly Dictionary<string, MediaQueryGroup> _groups = new();

    internal async Task AddQueryAsync(MediaQuery query)
    {
        if (_groups.TryGetValue(query.Media, out var group))
        {
            group.Members.Add(query);
            // Until the first answer from the browser arrives, the new member waits for it like
            // the others.
            if (group.Ready)
                await query.SetMatchesAsync(group.Matches);
            return;
        }

        group = new MediaQueryGroup(query.Media);
        group.Members.Add(query);
        _groups.Add(query.Media, group);

        var module = await _script.GetModuleAsync();
        bool matches = await module.InvokeAsync<bool>("addMediaQuery", group.Id, group.Media, group.Reference);
        await group.OnMediaChanged(matches);
    }

    internal async Task RemoveQueryAsync(MediaQuery query, string media)
    {
        if (media is null || !_groups.TryGetValue(media, out var group))
            return;

        group.Members.Remove(query);
        if (group.Members.Count > 0)
            return;

        _groups.Remove(media);
        await RemoveGroupAsync(group);
    }

    private async Task RemoveGroupAsync(MediaQueryGroup group)
    {
        try
        {
            var module = await _script.GetModuleAsync();
            await module.InvokeVoidAsync("removeMediaQuery", group.Id);
        }
        catch (JSDisconnectedException)
        {
            // The browser side is already gone, and its listeners with it.
        }
        group.Reference.Dispose();
    }

    public async ValueTask DisposeAsync()
    {
        foreach (var group in _groups.Values.ToList())
            await RemoveGroupAsync(group);
        _groups.Clear();
    }

    /// <summary>
    /// One window.matchMedia listener and the components that asked for its media text.
    /// </summary>
    internal sealed class MediaQueryGroup
    {
        public MediaQueryGroup(string media)
        {
            Media = media;
            Reference = DotNetObjectReference.Create(this);
        }

        public string Id { get; } = Guid.NewGuid().ToString("N");
        public string Media { get; }
        public List<MediaQuery> Members { get; } = new();
        public DotNetObjectReference<MediaQueryGroup> Reference { get; }
        public bool Ready { get; private set; }
        public bool Matches { get; private set; }

        [JSInvokable]
        public async Task OnMediaChanged(bool matches)
        {
            Matches = matches;
            Ready = true;
            foreach (var member in Members.ToList())
                await member.SetMatchesAsync(matches);
        }
    }
}
