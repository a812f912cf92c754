/*
 * Renders a generic data table as a desktop HTML table and, when a mobile template is given, as a
 * stack of cards. Column definitions are child components placed in DesktopContent. The table
 * passes itself to them as a cascading value, and they register through AddColumn and leave
 * through RemoveColumn. Each registration triggers a rerender that draws headers and cells from
 * the column list. Rows can carry classes, a click callback, and an extra expanded section chosen
 * per item by IsRowExpanded.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Evberel.Ecommerce.Client.Shared.Components.EvberelTable;

/// <summary>
/// Lets columns inside the table infer TItem from the table, so markup need not repeat the type
/// argument.
/// </summary>
[CascadingTypeParameter(nameof(TItem))]
public class EvberelTable<TItem> : ComponentBase
{
    [Parameter]
    public RenderFragment DesktopContent { get; set; }

    [Parameter]
    public RenderFragment<TItem> MobileTemplate { get; set; }

    [Parameter]
    public RenderFragment<TItem> ExpandContent { get; set; }

    [Parameter]
    public IEnumerable<TItem> Items { get; set; }

    [Parameter]
    public Func<TItem, string> RowClassFunc { get; set; }

    [Parameter]
    public Func<TItem, string> CardClassFunc { get; set; }

    [Parameter]
    public string RowClass { get; set; }
    
    [Parameter]
    public string HeaderRowClass { get; set; }

    [Parameter]
    public EventCallback<TItem> OnRowClicked { get; set; }

    /// <summary>
    /// By default no row is expanded, so ExpandContent shows nothing unless this is supplied.
    /// </summary>
    [Parameter]
    public Func<TItem, bool> IsRowExpanded { get; set; } = (TItem _) => false;

    private readonly List<EvberelTableColumn<TItem>> _columns = new List<EvberelTableColumn<TItem>>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // DesktopContent is rendered inside a cascading value of this table so that the
        // EvberelTableColumn children can find it and call AddColumn; it produces no visible
        // markup of its own.
        builder.OpenComponent<CascadingValue<EvberelTable<TItem>>>(0);
        builder.AddAttribute(1, "Value", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(3, DesktopContent)));
        builder.CloseComponent();

        // Bootstrap classes hide the desktop table below the md breakpoint, and the card section
        // uses the inverse.
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-none d-md-block");
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-evberel");

        builder.OpenElement(9, "thead");
        builder.OpenElement(10, "tr");
        builder.AddAttribute(11, "class", HeaderRowClass);
        foreach (var column in _columns)
        {
            builder.OpenElement(12, "th");
            builder.AddAttribute(13, "class", column.HeaderClass);
            if (column.HeaderContent != null)
            {
                builder.AddContent(14, column.HeaderContent);
            }
            else
            {
                // Without HeaderContent, the header text comes from the For member name, or is
                // empty when a column has neither.
                builder.AddContent(15, GetColumnName(column));
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "tbody");
        // Items must not be null, because enumerating null throws; the desktop and mobile sections
        // each enumerate it once per render.
        foreach (var item in Items)
        {
            builder.OpenElement(18, "tr");
            // With no RowClassFunc the value starts with a space, e.g. RowClass "clickable" gives
            // " clickable".
            builder.AddAttribute(19, "class", RowClassFunc?.Invoke(item) + " " + RowClass);
            // Each row captures its own item, and creating the callback with this as receiver
            // rerenders the table after the handler runs.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRowClicked.InvokeAsync(item)));
            foreach (var column in _columns)
            {
                builder.OpenElement(21, "td");
                builder.AddAttribute(22, "class", column.CellClass);
                if (column.CellTemplate != null)
                {
                    builder.AddContent(23, column.CellTemplate(item));
                }
                else if (column.For != null)
                {
                    // The expression is compiled for every cell on every render; a column with
                    // neither a template nor For leaves an empty cell.
                    builder.AddContent(24, column.For.Compile()(item));
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            if (ExpandContent != null && IsRowExpanded(item))
            {
                builder.OpenElement(25, "tr");
                builder.OpenElement(26, "td");
                builder.AddAttribute(27, "class", "p-0");
                // The expanded row puts its content in one unpadded cell that spans every
                // registered column.
                builder.AddAttribute(28, "colspan", _columns.Count);
                builder.AddContent(29, ExpandContent(item));
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (MobileTemplate != null)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-md-none");
            foreach (var item in Items)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "card p-1 p-sm-2 mb-4");
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "card-body p-1 " + CardClassFunc?.Invoke(item));
                builder.AddContent(36, MobileTemplate(item));
                if (ExpandContent != null && IsRowExpanded(item))
                {
                    builder.AddContent(37, ExpandContent(item));
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
    
    /// <summary>
    /// IsMatch drops duplicates, but StateHasChanged runs either way. It is needed because columns
    /// register during the table's first render, after the header and rows were already drawn with
    /// no columns.
    /// </summary>
    internal void AddColumn(EvberelTableColumn<TItem> column)
    {
        if (!IsMatch(column))
        {
            _columns.Add(column);
        }
        StateHasChanged();
    }

    /// <summary>
    /// Called by a column that leaves the markup, so that it is no longer drawn and a column
    /// rendered again registers afresh.
    /// </summary>
    internal void RemoveColumn(EvberelTableColumn<TItem> column)
    {
        _columns.Remove(column);
        StateHasChanged();
    }

    /// <summary>
    /// A value-type member in For is boxed to object, so the body is a Convert UnaryExpression
    /// around the member; e.g. x =&gt; x.OrderDate yields "Order Date". Any other body shape throws
    /// InvalidCastException.
    /// </summary>
    string GetColumnName(EvberelTableColumn<TItem> column)
    {
        if (column.For != null)
        {
            if (column.For.Body is MemberExpression)
            {
                return ((MemberExpression)column.For.Body)
                    .Member.Name.Humanize(LetterCasing.Title);
            }
            return ((MemberExpression)((UnaryExpression)column.For.Body).Operand)
                .Member.Name.Humanize(LetterCasing.Title);
        }
        return string.Empty;
    }

    bool IsMatch(EvberelTableColumn<TItem> column)
    {
        if (column.For != null)
        {
            // Expressions are compared by reference, so only the same For object counts as a
            // duplicate.
            return _columns.Any(c => c.For == column.For);
        }
        
        // we have used the key 
        return !string.IsNullOrWhiteSpace(column.Key)
               && _columns.Any(c => c.Key == column.Key);
    }
    
}
