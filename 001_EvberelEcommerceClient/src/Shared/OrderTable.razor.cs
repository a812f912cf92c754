/*
 * Renders a generic item table whose columns are declared as OrderTableColumn children inside
 * DesktopContent. DesktopContent sits in a CascadingValue carrying this table, so each column
 * calls AddColumn when it initializes and RemoveColumn when disposed. Each call triggers a
 * re-render built from the shared _columns list in registration order. The desktop table is shown
 * from the md breakpoint up. Below it, one card per item is drawn from MobileTemplate, and only
 * when that template is set. Optional per-row links, click callback, CSS classes and expanded
 * content apply in both layouts where shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Evberel.Components.Client;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Shared;

[CascadingTypeParameter(nameof(TItem))]
public class OrderTable<TItem> : ComponentBase
{
    /// <summary>
    /// Column order follows registration order. The header, every row's cells and the expanded
    /// row's colspan all read this list.
    /// </summary>
    private List<OrderTableColumn<TItem>> _columns = new();
    //<summary>
    // Funktionen kommer att invokeras för varje rad för att
    // bestämma huruvida raden ska vara expanderbar eller inte.
    // </summary>
    [Parameter]
    public Func<TItem, bool> IsRowExpanded { get; set; } = _ => false;
    
    /// <summary>
    /// Enumerated once for the desktop rows and again for the mobile cards, so a lazily computed
    /// sequence runs twice per render.
    /// </summary>
    [Parameter, EditorRequired]
    public IEnumerable<TItem> Items { get; set; }
    [Parameter]
    public RenderFragment DesktopContent{ get; set; }
    /// <summary>
    /// When null, no mobile markup is emitted at all, and the desktop table (d-none d-md-block) is
    /// hidden below md.
    /// </summary>
    [Parameter]
    public RenderFragment<TItem> MobileTemplate { get; set; }
    /// <summary>
    /// Klasser som kommer att appliceras till raderna.
    /// </summary>
    [Parameter]
    public string RowClass { get; set; }
    /// <summary>
    /// Extra klasser som kommer att appliceras till raderna.
    /// 
    /// OBS: Det kommer att appliceras utöver <see cref="RowClass"/>,
    /// det formatteras inte.
    /// </summary>
    [Parameter]
    public Func<TItem, string> RowClassFunc { get; set; }
    [Parameter]
    public string CardClass { get; set; }
    [Parameter]
    public string HeaderRowClass { get; set; }
    /// <summary>
    /// En funktion som anropas för varje rad för att formattera URL till en Rad.
    /// </summary>
    [Parameter]
    public Func<TItem, string> NavigateTo { get; set; }
    /// <summary>
    /// Removes only the thead; rows still build one cell per registered column.
    /// </summary>
    [Parameter]
    public bool HideHeader { get; set; }
    /// <summary>
    /// Innehåll som ska renderas i en expanderad rad.
    /// </summary>
    [Parameter]
    public RenderFragment<TItem> ExpandContent { get; set; }
    /// <summary>
    /// Bound to the onclick of every desktop row with that row's item. Mobile cards get no click
    /// handler.
    /// </summary>
    [Parameter]
    public EventCallback<TItem> OnRowClicked { get; set; }

    private bool _hasMobileContent => MobileTemplate != null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<OrderTable<TItem>>>(0);
        builder.AddAttribute(1, "Value", this);
        // Columns declared in DesktopContent render nothing themselves. They receive this table
        // through the cascade and register into _columns.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, DesktopContent)));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n\r\n\r\n");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-none d-md-block");
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-borderless order-table");

        if (!HideHeader)
        {
            builder.OpenElement(9, "thead");
            builder.AddAttribute(10, "id", "table-head");
            builder.OpenElement(11, "tr");
            builder.AddAttribute(12, "class", HeaderRowClass);
            foreach (var column in _columns)
            {
                builder.OpenElement(13, "th");
                // For example, HeaderClass "w-50" with HideBorder false gives "w-50
                // order-table__border-bottom". A null HeaderClass leaves a leading space.
                builder.AddAttribute(14, "class", column.HeaderClass + " " + (column.HideBorder ? "" : "order-table__border-bottom"));
                // An explicit HeaderContent wins. Otherwise the header text is derived from the
                // column's For expression, or left empty when For is null.
                if (column.HeaderContent != null)
                {
                    builder.AddContent(15, column.HeaderContent);
                }
                else
                {
                    builder.OpenComponent<Text>(16);
                    builder.AddAttribute(17, "DisableMargin", true);
                    builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, GetColumnName(column))));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(20, "tbody");
        foreach (var item in Items)
        {
            builder.OpenElement(21, "tr");
            // RowClassFunc runs per item, and its result comes before RowClass. With no
            // RowClassFunc and RowClass "row", the class is " row".
            builder.AddAttribute(22, "class", RowClassFunc?.Invoke(item) + " " + RowClass);
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRowClicked.InvokeAsync(item)));
            foreach (var column in _columns)
            {
                builder.OpenElement(24, "td");
                builder.AddAttribute(25, "class", column.CellClass + " " + (column.HideBorder ? "" : "order-table__border-bottom"));
                // When NavigateTo is set, each cell is wrapped in its own link unless its column
                // sets DisableRowAction. NavigateTo is then called once per linked cell.
                if (NavigateTo != null && !column.DisableRowAction)
                {
                    builder.OpenElement(26, "a");
                    builder.AddAttribute(27, "class", "order-table__link");
                    builder.AddAttribute(28, "href", NavigateTo(item));
                    builder.OpenElement(29, "div");
                    builder.AddAttribute(30, "class", "order-table__cell");
                    // CellContent takes precedence over For. A column with neither still gets an
                    // empty order-table__cell div.
                    if (column.CellContent != null)
                    {
                        builder.AddContent(31, column.CellContent(item));
                    }
                    else if (column.For != null)
                    {
                        builder.OpenComponent<Text>(32);
                        builder.AddAttribute(33, "DisableMargin", true);
                        // The For expression is compiled and invoked against the item to produce
                        // the displayed value.
                        builder.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, column.For.Compile()(item))));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(36, "div");
                    builder.AddAttribute(37, "class", "order-table__cell");
                    if (column.CellContent != null)
                    {
                        builder.AddContent(38, column.CellContent(item));
                    }
                    else if (column.For != null)
                    {
                        builder.OpenComponent<Text>(39);
                        builder.AddAttribute(40, "DisableMargin", true);
                        builder.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddContent(42, column.For.Compile()(item))));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            // Both conditions are needed because IsRowExpanded defaults to always false. The extra
            // row spans every column through colspan.
            if (ExpandContent != null && IsRowExpanded(item))
            {
                builder.OpenElement(43, "tr");
                builder.OpenElement(44, "td");
                builder.AddAttribute(45, "class", "p-0");
                builder.AddAttribute(46, "colspan", _columns.Count());
                builder.AddContent(47, ExpandContent(item));
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        if (_hasMobileContent)
        {
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "d-md-none");
            foreach (var item in Items)
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "card rounded-0 mb-1");
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "card__content " + CardClass);
                builder.AddContent(54, MobileTemplate(item));
                // On mobile the expanded content is placed inside the same card, below the
                // template output.
                if (ExpandContent != null && IsRowExpanded(item))
                {
                    builder.AddContent(55, ExpandContent(item));
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A column matching one already registered by For or Key is not added again. StateHasChanged
    /// runs either way so the table redraws with the current columns.
    /// </summary>
    internal void AddColumn(OrderTableColumn<TItem> column)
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
    internal void RemoveColumn(OrderTableColumn<TItem> column)
    {
        // List.Remove compares by reference and removes only this instance. Removing an absent
        // column changes nothing but still triggers a redraw.
        _columns.Remove(column);
        StateHasChanged();
    }

    /// <summary>
    /// For must be a member access, optionally wrapped in a conversion. A value-type property such
    /// as x =&gt; x.OrderDate is boxed to object, giving a UnaryExpression around the member.
    /// Humanize with Title casing turns "OrderDate" into "Order Date". Any other body shape fails
    /// the cast and throws.
    /// </summary>
    private string GetColumnName(OrderTableColumn<TItem> column) =>
        column.For == null
            ? string.Empty
            : column.For.Body is MemberExpression exp
                ? exp.Member.Name.Humanize(LetterCasing.Title)
                : ((MemberExpression)((UnaryExpression)column.For.Body).Operand).Member.Name.Humanize(LetterCasing.Title);
    
    private bool IsMatch(OrderTableColumn<TItem> column)
    {
        if (column.For != null)
        {
            // Expressions have no value equality here, so only the very same expression object
            // counts as a duplicate.
            return _columns.Any(c => c.For == column.For);
        }
        // Key is consulted only when For is null. A blank Key never matches, so keyless columns
        // are always added.
        return !string.IsNullOrWhiteSpace(column.Key) && _columns.Any(c => c.Key == column.Key);
    }
}
