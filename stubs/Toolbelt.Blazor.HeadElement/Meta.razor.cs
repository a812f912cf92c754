// Stand-in for the Toolbelt.Blazor.HeadElement package: sets the head's meta tag named by Name (or
// by Property, for Open Graph) to Content, and puts back what was there when it goes away.
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Toolbelt.Blazor.HeadElement;

public partial class Meta
{
    private (string Attribute, string Key, string Content)? _applied;
    private string _previousContent;

    [Inject] private HeadElementHelper Helper { get; set; }

    [Parameter] public string Name { get; set; }

    [Parameter] public string Property { get; set; }

    [Parameter] public string Content { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        var wanted = string.IsNullOrEmpty(Property) ? ("name", Name, Content) : ("property", Property, Content);
        if (string.IsNullOrEmpty(wanted.Item2) || _applied == wanted)
            return;

        // Another key than before: the old tag goes back to what it was first.
        if (_applied is { } old && (old.Attribute != wanted.Item1 || old.Key != wanted.Item2))
        {
            await Helper.RestoreMetaAsync(old.Attribute, old.Key, _previousContent);
            _applied = null;
        }
        var previous = await Helper.SetMetaAsync(wanted.Item1, wanted.Item2, wanted.Item3 ?? "");
        if (_applied == null)
            _previousContent = previous;
        _applied = wanted;
    }

    public async ValueTask DisposeAsync()
    {
        if (_applied is not { } applied)
            return;
        try
        {
            await Helper.RestoreMetaAsync(applied.Attribute, applied.Key, _previousContent);
        }
        catch (JSDisconnectedException)
        {
        }
    }
}
