// Stand-in for the maker's framework (TraderX.Core): the content-managed components of a layout scope.
using Microsoft.AspNetCore.Components;
using TraderX.Core.ContentManagement.Shared.Services;

namespace TraderX.Core.ContentManagement.Shared.Components.Content;

/// <summary>
/// Asks the server which components make up the layout of Scope and renders each registered
/// ILayoutComponent by its name with its prepared model.
/// </summary>
public partial class TraderLayout
{
    [Parameter] public string Scope { get; set; }

    protected override string LoadKey => Scope ?? "";

    protected override Task<List<PlacedComponent>> Load() => ContentManagement.GetLayout(Scope);
}
