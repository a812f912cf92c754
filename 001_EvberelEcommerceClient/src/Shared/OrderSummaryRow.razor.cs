/*
 * Renders one two-cell table row of an order summary. The left cell stacks the description above
 * optional captions, and the right cell shows the amount right-aligned. A success-styled savings
 * caption appears only when SavingsText is not blank. It is followed by one muted caption per
 * TaxTexts entry. All values arrive as ready-made strings and are written as given.
 */
using System.Collections.Generic;
using System.Linq;
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared;

public class OrderSummaryRow : ComponentBase
{
    [Parameter]
    public string Description { get; set; }

    [Parameter]
    public string Amount { get; set; }

    [Parameter]
    public string SavingsText { get; set; }

    /// <summary>
    /// May be null or empty; either way no tax captions are drawn.
    /// </summary>
    [Parameter]
    public List<string> TaxTexts { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tr");

        builder.OpenElement(1, "td");
        builder.AddAttribute(2, "class", "table-column-w-lg");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "order-table__cell");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-column gap-1");
        builder.OpenComponent<Text>(7);
        builder.AddAttribute(8, "Typography", Typography.Body2);
        builder.AddAttribute(9, "DisableMargin", true);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, Description)));
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n                ");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex flex-column");

        // Null, empty or whitespace-only savings text leaves the caption column without a savings
        // line.
        if (!string.IsNullOrWhiteSpace(SavingsText))
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex evberel-text--success");
            builder.OpenComponent<Text>(17);
            builder.AddAttribute(18, "Typography", Typography.Caption);
            builder.AddAttribute(19, "DisableMargin", true);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, SavingsText)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The null check comes first because Any() cannot run on a null list.
        if (TaxTexts != null && TaxTexts.Any())
        {
            foreach (var taxText in TaxTexts)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "d-flex evberel-text--disabled");
                builder.OpenComponent<Text>(24);
                builder.AddAttribute(25, "Typography", Typography.Caption);
                builder.AddAttribute(26, "DisableMargin", true);
                // Each iteration's taxText is a fresh variable, so every deferred fragment prints
                // its own entry. The loop reuses sequence numbers 22–28 for each caption.
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(content => content.AddContent(28, taxText)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        // These four closes unwind, in order, the caption column div, the gap div, the
        // order-table__cell div and the first td, before the amount cell starts.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(29, "\r\n    ");
        builder.OpenElement(30, "td");
        builder.AddAttribute(31, "class", "table-column-w-sm text-end");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "order-table__cell");
        builder.OpenComponent<Text>(34);
        builder.AddAttribute(35, "Typography", Typography.Body2);
        builder.AddAttribute(36, "DisableMargin", true);
        // Amount is printed without any formatting, so currency and number layout come from the
        // caller.
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, Amount)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
