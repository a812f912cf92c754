using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared;

/// <summary>
/// Declares a column of the enclosing OrderTable. It renders nothing itself and only registers its
/// settings with the parent, until it is disposed.
/// </summary>
public class OrderTableColumn<TItem> : ComponentBase, IDisposable
{
    /// <summary>
    /// An auto-generated child shouldn't have any visual representation.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) { }

    [CascadingParameter]
    private OrderTable<TItem> Parent { get; set; }
    
    /// <summary>
    /// Used both for the default cell text and for the derived header name. It should be a member
    /// access, optionally boxed.
    /// </summary>
    [Parameter]
    public Expression<Func<TItem, object>> For { get; set; }
    
    /// <summary>
    /// Identifies a column without For so that re-registration does not add it twice.
    /// </summary>
    [Parameter]
    public string Key { get; set; }
    /// <summary>
    /// Eventuell rubrik för denna kolumn.
    ///
    /// Används med fördel i kombination med <see cref="For"/>. 
    /// </summary>
    [Parameter]
    public RenderFragment HeaderContent { get; set; }
    /// <summary>
    /// Klasser som kommer att appliceras för headerkolumnen.
    /// (CSS på rubrik)
    /// </summary>
    [Parameter]
    public string HeaderClass { get; set; }
    /// <summary>
    /// En funktion som anropas för varje rad som renderar innehållet i raden.
    /// </summary>
    [Parameter]
    public RenderFragment<TItem> CellContent { get; set; }
    /// <summary>
    /// Klasser som kommer att appliceras för varje radcell i denna kolumn.
    /// (CSS på rad)
    /// </summary>
    [Parameter]
    public string CellClass { get; set; }
    /// <summary>
    /// Huruvida klick på raden ska navigera till URL:en.
    /// </summary>
    [Parameter]
    public bool DisableRowAction { get; set; }
    [Parameter]
    public bool HideBorder { get; set; }
    
    /// <summary>
    /// Requires a cascading OrderTable of the same TItem. Outside one, Parent is null and this
    /// throws.
    /// </summary>
    protected override void OnInitialized()
    {
        Parent.AddColumn(this);
        base.OnInitialized();
    }

    public void Dispose()
    {
        Parent.RemoveColumn(this);
    }
}
