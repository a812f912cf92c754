/*
 * Renders an add-on card: a title line, an optional unit price, a description, an optional total
 * price, caller-supplied content below, and an optional expandable "more information" section. The
 * title, total and "ea" suffix all depend on the same effective quantity, which treats a missing
 * Quantity as 0. Currency is formatted through the injected culture provider. Labels come from the
 * component's string localizer.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using SixLabors.ImageSharp;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public class AddOnBase : ComponentBase
{
    [Parameter] public string Title { get; set; }

    /// <summary>
    /// Adds the count only when more than one is chosen. Title "Gift wrap" with Quantity 3 gives
    /// "Gift wrap x 3". Quantity 1, 0 or null leaves the title unchanged.
    /// </summary>
    private string _formatTitle
    {
        get
        {
            if (_quantity > 1)
            {
                return Title + " x " + _quantity;
            }

            return Title;
        }
    }

    [Parameter] public string Description { get; set; }

    [Parameter] public decimal? UnitPrice { get; set; }

    /// <summary>
    /// A zero or negative quantity gives 0 rather than a negative or zero product. Otherwise the
    /// result is UnitPrice times quantity, so 2.50 with Quantity 3 gives 7.50. A null UnitPrice
    /// gives null when the quantity is positive.
    /// </summary>
    private decimal? _price
    {
        get
        {
            if (_quantity <= 0)
            {
                return 0.0M;
            }

            return UnitPrice * _quantity;
        }
    }

    [Parameter] public int? Quantity { get; set; }

    /// <summary>
    /// A null Quantity becomes 0, so the total shows 0 and the title has no count.
    /// </summary>
    private int _quantity => Quantity ?? default;

    [Parameter] public RenderFragment AddOnContent { get; set; }

    [Parameter] public string MoreInformation { get; set; }

    [Inject] private ICultureProvider _cultureProvider { get; set; }
    [Inject] private IStringLocalizer<AddOnBase> _localizer { get; set; }

    /// <summary>
    /// The sequence numbers passed to the builder identify each position in the tree for Blazor's
    /// diffing. Each must stay fixed for its position, so new elements need new numbers rather than
    /// renumbering the existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "w-100 d-flex flex-column");
        __builder.AddAttribute(2, "b-rxre859els");

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "w-100 addon__container bg-white p-3 p-md-4");
        __builder.AddAttribute(5, "b-rxre859els");

        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "d-flex justify-content-between mb-3");
        __builder.AddAttribute(8, "b-rxre859els");

        __builder.OpenElement(9, "div");
        __builder.AddAttribute(10, "class", "gap-1");
        __builder.AddAttribute(11, "b-rxre859els");

        __builder.OpenComponent<Text>(12);
        __builder.AddAttribute(13, "Class", "text-primary");
        __builder.AddAttribute(14, "Typography", Typography.H6);
        __builder.AddAttribute(15, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddContent(16, _formatTitle);
        }));
        __builder.CloseComponent();

        // The unit price block appears only when a price was supplied. The "ea" marker is added
        // only when the quantity is above 1, so a single item shows just the price.
        if (UnitPrice.HasValue)
        {
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "b-rxre859els");
            __builder.OpenComponent<Text>(19);
            __builder.AddAttribute(20, "Typography", Typography.Body1);
            __builder.AddAttribute(21, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(22, _cultureProvider.FormatCurrency(UnitPrice ?? 0.0M));
                __builder2.AddContent(23, " ");
                __builder2.AddContent(24, _quantity > 1 ? _localizer["ea"].Value : "");
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        __builder.OpenComponent<Text>(25);
        __builder.AddAttribute(26, "Typography", Typography.Body2);
        __builder.AddAttribute(27, "Class", "addon__description");
        __builder.AddAttribute(28, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddContent(29, Description);
        }));
        __builder.CloseComponent();
        __builder.CloseElement();

        // This is the right-hand total column. Inside this branch UnitPrice is set, so _price is
        // either 0 or a computed product and always has a value.
        if (UnitPrice.HasValue)
        {
            __builder.OpenElement(30, "div");
            __builder.AddAttribute(31, "b-rxre859els");
            __builder.OpenComponent<Text>(32);
            __builder.AddAttribute(33, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(34, _cultureProvider.FormatCurrency(_price.Value));
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        // This closes the title/price row. The free-form AddOnContent is then placed under it,
        // inside the white container.
        __builder.CloseElement();
        __builder.AddMarkupContent(35, "\r\n        ");
        __builder.AddContent(36, AddOnContent);
        __builder.CloseElement();
        __builder.AddMarkupContent(37, "\r\n\r\n    ");

        // The wrapper div is always emitted. The Details block inside it appears only when
        // MoreInformation has non-whitespace text.
        __builder.OpenElement(38, "div");
        __builder.AddAttribute(39, "b-rxre859els");
        if (!string.IsNullOrWhiteSpace(MoreInformation))
        {
            __builder.OpenElement(40, "div");
            __builder.AddAttribute(41, "class", "d-flex align-content-center gap-1 mt-2 p-3");
            __builder.AddAttribute(42, "b-rxre859els");
            __builder.OpenComponent<Details>(43);
            __builder.AddAttribute(44, "Summary", (RenderFragment)(__builder2 =>
            {
                // The localized question template receives Title as its {0} argument.
                __builder2.AddContent(45, _localizer["What is a {0}?", Title].Value);
            }));
            __builder.AddAttribute(46, "Content", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(47, MoreInformation);
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        __builder.CloseElement();

        __builder.CloseElement();
    }
}
