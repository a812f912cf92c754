// Stand-in for the maker's framework (TraderX.Core): the content-managed components of one slot.
using Microsoft.AspNetCore.Components;
using TraderX.Core.ContentManagement.Shared.Services;

namespace TraderX.Core.ContentManagement.Shared.Components.Content;

/// <summary>
/// Asks the server what stands in the slot of Scope and DataSource. In a Native slot the scope is
/// the assembly-qualified name of the component type: it shows with no model while loading, then
/// once per placement with that placement's model. Otherwise each placement names its component.
/// </summary>
public partial class ContentSlot
{
    [Parameter] public string Scope { get; set; }

    [Parameter] public string DataSource { get; set; }

    [Parameter] public bool Native { get; set; }

    protected override string LoadKey => Native + "\n" + Scope + "\n" + DataSource;

    protected override Task<List<PlacedComponent>> Load() => ContentManagement.GetSlot(Scope, DataSource, Native);

    protected override IReadOnlyList<RenderItem> WhileLoading()
    {
        var type = Native ? ContentManagement.FindNativeType(Scope) : null;
        return type == null ? Array.Empty<RenderItem>() : new[] { new RenderItem(type, null) };
    }
}
