// Stand-in for the maker's framework (TraderX.Core): what TraderLayout and ContentSlot share: load a place once per scope, then render its components.
using Microsoft.AspNetCore.Components;
using TraderX.Core.ContentManagement.Client.Components;
using TraderX.Core.ContentManagement.Shared.Services;

namespace TraderX.Core.ContentManagement.Shared.Components.Content;

public abstract class ContentComponentBase : ComponentBase
{
    private string _loadedKey;
    private int _version;

    [Inject] protected ContentManagementService ContentManagement { get; set; }

    /// <summary>
    /// Counts this load in the page's loading state, when the app has a ContentManagementHelper.
    /// </summary>
    [CascadingParameter] protected ContentManagementHelper Helper { get; set; }

    protected IReadOnlyList<RenderItem> Items { get; private set; } = Array.Empty<RenderItem>();

    /// <summary>
    /// A new key loads the place again.
    /// </summary>
    protected abstract string LoadKey { get; }

    protected abstract Task<List<PlacedComponent>> Load();

    /// <summary>
    /// What shows until the place has loaded.
    /// </summary>
    protected virtual IReadOnlyList<RenderItem> WhileLoading() => Array.Empty<RenderItem>();

    protected override async Task OnParametersSetAsync()
    {
        var key = LoadKey;
        if (key == _loadedKey)
            return;
        _loadedKey = key;
        var version = ++_version;
        Items = WhileLoading();

        List<PlacedComponent> placed;
        Helper?.BeginLoad();
        try
        {
            placed = await Load();
        }
        finally
        {
            Helper?.EndLoad();
        }

        // A newer scope may have started loading meanwhile; its answer wins.
        if (version == _version)
            Items = placed.Select(p => new RenderItem(p.ComponentType, p.Model)).ToList();
    }

    protected sealed class RenderItem
    {
        public RenderItem(Type type, string model)
        {
            Type = type;
            Parameters = new Dictionary<string, object> { ["Model"] = model };
        }

        public Type Type { get; }

        public IDictionary<string, object> Parameters { get; }
    }
}
