using Microsoft.AspNetCore.Components;
using System.Linq.Expressions;

namespace Evberel.Ecommerce.Client.Shared.Components.EvberelTable;

/// <summary>
/// Column definition for EvberelTable; it renders nothing itself and must sit inside a table so
/// that Parent is set. It is registered with the table until it is disposed.
/// </summary>
public class EvberelTableColumn<TItem> : ComponentBase, IDisposable
{
    [CascadingParameter]
    private EvberelTable<TItem> Parent { get; set; }

    [Parameter]
    public Expression<Func<TItem, object>> For { get; set; }
    
    [Parameter]
    public string Key { get; set; }

    [Parameter]
    public RenderFragment HeaderContent { get; set; }

    [Parameter]
    public string HeaderClass { get; set; }

    [Parameter]
    public RenderFragment<TItem> CellTemplate { get; set; }

    [Parameter]
    public string CellClass { get; set; }

    protected override void OnInitialized()
    {
        // Parent is null outside an EvberelTable, and this call then throws.
        Parent.AddColumn(this);
        base.OnInitialized();
    }

    public void Dispose()
    {
        Parent.RemoveColumn(this);
    }
}
