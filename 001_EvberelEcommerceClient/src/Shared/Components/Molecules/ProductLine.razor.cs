/*
 * Renders one product row as a Blazor component. It hands three render fragments to
 * ProductLineTemplate: a description column with the title and optional captions, a quantity or
 * yes/no adjuster, and a price column. The component stores no quantity or selection of its own.
 * The bridging properties _decimalQuantity and _selected read the Quantity and Selected parameters
 * and route edits through handlers that raise QuantityChanged and SelectedChanged, so the row
 * shows a new value only once the parent passes it back as a parameter. Disabled hides the
 * adjuster, replaces the price with an unavailable notice and makes each handler return early.
 * Limit events from the bounded stepper open an error banner on MaxExceeded and are then forwarded
 * to QuantityExceeded.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Components.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

/// <summary>
/// Builds its markup directly in BuildRenderTree, so every render depends only on the parameters
/// below and the values derived from them at the end of the class.
/// </summary>
public class ProductLine : ComponentBase
{
    /// <summary>
    /// Resolves the "each", "Unavailable." and per-person texts by key in the price column and in
    /// GetMinMaxText.
    /// </summary>
    [Inject] private IStringLocalizer<ProductLine>? _localizer { get; set; }

    /// <summary>
    /// Optional banner service; OpenErrorBanner calls it with a null-conditional operator, so
    /// without it a max-exceeded event shows no banner but is still forwarded.
    /// </summary>
    [Inject] private IEvberelBannerService? _evberelBannerService { get; set; }

    /// <summary>
    /// Formats every amount shown in the price column as a currency string.
    /// </summary>
    [Inject] private ICultureProvider _cultureProvider { get; set; } = default!;


    /// <summary>
    /// Shown as the subheading of the description column and also inserted into the max-exceeded
    /// banner message.
    /// </summary>
    [Parameter, EditorRequired] public string Title { get; set; } = default!;
    [Parameter] public string? TitleLabel { get; set; }
    [Parameter] public string? SubTitleLabel { get; set; }
    [Parameter] public string? TieredPriceDateLabel { get; set; }
    [Parameter] public string? AdditionalInfo { get; set; }

    [Parameter] public string? PriceLabel { get; set; }

    [Parameter] public int ProductId { get; set; }
    [Parameter] public int VariantId { get; set; }
    /// <summary>
    /// Only affects which adjuster is chosen: a row with an AddonId and a Min above zero keeps the
    /// stepper even when Min equals Max.
    /// </summary>
    [Parameter] public int? AddonId { get; set; }

    /// <summary>
    /// Show skeletons when data is loading
    /// </summary>
    [Parameter] public bool IsLoading { get; set; }

    /// <summary>
    /// Set to prevent pulling in the min for e.g. orders
    /// </summary>
    [Parameter] public bool CanDecrementBelowMinPurchaseLimit { get; set; }

    /// <summary>
    /// Checked both in the render condition for the caption and inside GetMinMaxText, which returns
    /// null when this is false.
    /// </summary>
    [Parameter] public bool ShowMinMax { get; set; } = false;

    /// <summary>
    /// Set unit price
    /// </summary>
    [Parameter, EditorRequired] public decimal UnitPrice { get; set; }

    /// <summary>
    /// Set total price
    /// </summary>
    [Parameter] public decimal TotalPrice { get; set; }

    /// <summary>
    /// Chooses the adjuster: Integer gives a quantity editor, Boolean a yes/no editor, and any
    /// other value renders a paragraph reading "No component for" followed by the type.
    /// </summary>
    [Parameter] public ProductLineType Type { get; set; }

    /// <summary>
    /// When true, both quantity editors are rendered disabled with their steppers hidden, so the
    /// quantity is displayed but cannot be changed from this row.
    /// </summary>
    [Parameter] public bool RestrictQuantitySelection { get; set; } = false;
    /// <summary>
    /// Feeds the editor value, the choice of headline price (above 1 shows TotalPrice) and the
    /// per-unit calculation; the component only reads it and reports edits through QuantityChanged.
    /// </summary>
    [Parameter] public int Quantity { get; set; }
    /// <summary>
    /// Raised with the editor value converted to int by the _decimalQuantity setter; the row keeps
    /// rendering the old Quantity until the parent updates this parameter.
    /// </summary>
    [Parameter] public EventCallback<int> QuantityChanged { get; set; }

    /// <summary>
    /// Receives every limit event from the bounded stepper after any max-exceeded banner has been
    /// opened; the unbounded editor never raises it.
    /// </summary>
    [Parameter] public EventCallback<QuantityExceededEvent> QuantityExceeded { get; set; }

    /// <summary>
    /// Compared with Max to choose between the stepper and the fixed display, passed to the stepper
    /// as its lower bound, and listed in the caption only when above zero.
    /// </summary>
    [Parameter] public decimal? Min { get; set; }

    /// <summary>
    /// A value of 0 is handed to the stepper as null, meaning no upper bound, and int.MaxValue is
    /// left out of the caption.
    /// </summary>
    [Parameter] public decimal? Max { get; set; }

    /// <summary>
    /// Read back through _selected for the Boolean editor; changes reach the parent only through
    /// SelectedChanged.
    /// </summary>
    [Parameter] public bool? Selected { get; set; }

    /// <summary>
    /// Raised by HandleSelectedChanged with the editor's new value unless Disabled is set.
    /// </summary>
    [Parameter] public EventCallback<bool?> SelectedChanged { get; set; }

    /// <summary>
    /// Passed unchanged to ProductLineBooleanEditor together with FalseLabel; both are used only
    /// when Type is Boolean.
    /// </summary>
    [Parameter] public string? TrueLabel { get; set; }


    [Parameter] public string? FalseLabel { get; set; }

    /// <summary>
    /// Passed straight to ProductLineTemplate; ShowAdditionalInfo is always sent as false alongside
    /// it.
    /// </summary>
    [Parameter] public bool Compact { get; set; }

    /// <summary>
    /// When set, the adjuster area stays empty, the price column shows the unavailable notice
    /// unless loading, and all three handlers return without raising callbacks.
    /// </summary>
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// The integer arguments are Blazor sequence numbers used to match nodes between renders; each
    /// must stay constant for its position, so new markup needs new unique numbers rather than
    /// reused ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Shared.Components.Helpers.ProductLineTemplate>(0);
        __builder.AddAttribute(1, "Compact", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Compact));
        __builder.AddAttribute(2, "ShowAdditionalInfo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        // The description is a row holding a caption column (title, min/max, labels, tiered price
        // date) and, after that column closes, an optional info button.
        __builder.AddAttribute(3, "Description", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(4, "div");
            __builder2.AddAttribute(5, "class", "d-flex flex-row gap-1 align-items-center");
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "d-flex flex-column gap-1");
            __builder2.OpenComponent<Evberel.Components.Client.Text>(8);
            __builder2.AddAttribute(9, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.SubHeading));
            __builder2.AddAttribute(10, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(12, Title);
            }
            ));
            __builder2.CloseComponent();
            // The caption appears only when ShowMinMax is on and either Min is above zero or any
            // Max is set; for example Min null and Max 10 passes, and GetMinMaxText yields "Max
            // 10" followed by the localized "per person".
            if (ShowMinMax && ((Min != null && Min > 0) || Max != null))
            {
                __builder2.OpenElement(13, "span");
                __builder2.AddAttribute(14, "class", "product-line__sub-text");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(15);
                __builder2.AddAttribute(16, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                __builder2.AddAttribute(17, "DisableMargin", true);
                __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(19, GetMinMaxText());
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            // Whitespace-only labels count as absent here and in the two label checks that follow.
            if (!string.IsNullOrWhiteSpace(TitleLabel))
            {
                __builder2.OpenElement(20, "span");
                __builder2.AddAttribute(21, "class", "product-line__sub-text");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(22);
                __builder2.AddAttribute(23, "DisableMargin", true);
                __builder2.AddAttribute(24, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                __builder2.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(26, TitleLabel);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(SubTitleLabel))
            {
                __builder2.OpenElement(27, "span");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(28);
                __builder2.AddAttribute(29, "DisableMargin", true);
                __builder2.AddAttribute(30, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                __builder2.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(32, SubTitleLabel);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            // The tiered price date label is preceded by an Icon whose SVG path markup is passed
            // as a literal string.
            if (!string.IsNullOrWhiteSpace(TieredPriceDateLabel))
            {
                __builder2.OpenElement(33, "span");
                __builder2.OpenComponent<Evberel.Components.Client.Icon>(34);
                __builder2.AddAttribute(35, "Markup", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 6.746a1.5 1.5 0 0 1 1.5-1.5h15.42a1.5 1.5 0 0 1 1.5 1.5v12.963a1.5 1.5 0 0 1-1.5 1.5H4.29a1.5 1.5 0 0 1-1.5-1.5V6.746Z\" clip-rule=\"evenodd\"/>\r\n  <path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1.5\" d=\"M2.79 10.158h18.42M7.702 7.088V2.79m8.596 4.298V2.79M6.781 13.227a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614M12 13.227a.307.307 0 1 0 0 .615.307.307 0 0 0 0-.615m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m5.219-4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614m0 4.298a.307.307 0 1 0 0 .614.307.307 0 0 0 0-.614\"/>"));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(36, "\r\n                        ");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(37);
                __builder2.AddAttribute(38, "DisableMargin", true);
                __builder2.AddAttribute(39, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                __builder2.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(41, TieredPriceDateLabel);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            __builder2.CloseElement();
            // The additional info goes into an InfoButton of size 20 with an empty title, placed
            // beside the caption column rather than inside it.
            if (!string.IsNullOrWhiteSpace(AdditionalInfo))
            {
                __builder2.OpenComponent<Evberel.Components.Client.InfoButton>(42);
                __builder2.AddAttribute(43, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20));
                __builder2.AddAttribute(44, "Title", "");
                __builder2.AddAttribute(45, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(AdditionalInfo));
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
        }
        ));
        // The adjuster wrapper div is always emitted, so when Disabled it stays empty and the
        // template layout keeps its slot.
        __builder.AddAttribute(46, "Adjuster", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(47, "div");
            __builder2.AddAttribute(48, "class", "d-flex flex-grow-1 justify-content-md-end");
            if (!Disabled)
            {
                switch (Type)
                {
                    case ProductLineType.Integer:
                        // At least one limit is set, so the bounded branch runs; with neither Min
                        // nor Max the unbounded editor below is used.
                        if (Min != null || Max != null)
                        {
                            // Lifted nullable comparisons apply: Min != Max is true when only one
                            // is null, and Min > 0 is false for a null Min. Example: Min 3, Max 3,
                            // no AddonId and the flag off gives the fixed "QTY 3" display; the
                            // same with AddonId 7 gives the stepper; Min 0, Max 0 also gives the
                            // stepper through Max == 0.
                            if (Min != Max || Max == 0 || (Min > 0 && AddonId != null) || CanDecrementBelowMinPurchaseLimit)
                            {
                                __builder2.OpenElement(49, "div");
                                __builder2.AddAttribute(50, "class", "product-line__stepper");
                                __builder2.OpenComponent<Evberel.Components.Client.QuantityEditor>(51);
                                __builder2.AddAttribute(52, "Pill", true);
                                __builder2.AddAttribute(53, "Min", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Min));
                                // Zero is treated as no upper limit, so null is passed instead of
                                // capping the stepper at 0.
                                __builder2.AddAttribute(54, "Max", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Max != 0 ? Max : null));
                                __builder2.AddAttribute(55, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RestrictQuantitySelection));
                                __builder2.AddAttribute(56, "HideSteppers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RestrictQuantitySelection));
                                // Only this editor reports limit events, which go to
                                // QuantityUpdated.
                                __builder2.AddAttribute(57, "ValueExceeded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Evberel.Components.Client.QuantityExceededEvent>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Evberel.Components.Client.QuantityExceededEvent>(this, QuantityUpdated)));
                                __builder2.AddAttribute(58, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.QuantityEditor.EditorSize>(Evberel.Components.Client.QuantityEditor.EditorSize.Default));
                                __builder2.AddAttribute(59, "CanDecrementBelowMinPurchaseLimit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(CanDecrementBelowMinPurchaseLimit));
                                __builder2.AddAttribute(60, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(_decimalQuantity));
                                // Two-way binding through _decimalQuantity: the editor writes the
                                // new decimal, and the setter converts it and raises
                                // QuantityChanged.
                                __builder2.AddAttribute(61, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<decimal>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _decimalQuantity = __value, _decimalQuantity))));
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                            }
                            else
                            {
                                // Fixed display used when Min equals Max and none of the stepper
                                // exceptions apply; the quantity is shown but cannot be edited.
                                __builder2.OpenElement(62, "div");
                                __builder2.AddAttribute(63, "class", "qty-line");
                                __builder2.AddMarkupContent(64, "<div class=\"qty-pre\">QTY</div>\r\n                                    ");
                                __builder2.AddContent(65, _decimalQuantity);
                                __builder2.CloseElement();
                            }
                        }
                        else
                        {
                            // With no limits the editor gets a lower bound of 0, no upper bound
                            // and no limit callback, so QuantityExceeded is never raised from this
                            // branch.
                            __builder2.OpenComponent<Evberel.Components.Client.QuantityEditor>(66);
                            __builder2.AddAttribute(67, "Min", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(new decimal?(0)));
                            __builder2.AddAttribute(68, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RestrictQuantitySelection));
                            __builder2.AddAttribute(69, "HideSteppers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RestrictQuantitySelection));
                            __builder2.AddAttribute(70, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.QuantityEditor.EditorSize>(Evberel.Components.Client.QuantityEditor.EditorSize.Default));
                            __builder2.AddAttribute(71, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(_decimalQuantity));
                            __builder2.AddAttribute(72, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<decimal>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _decimalQuantity = __value, _decimalQuantity))));
                            __builder2.CloseComponent();
                        }
                        break;
                    // Yes/no rows bind through _selected, whose writes go to HandleSelectedChanged
                    // instead of being stored locally.
                    case ProductLineType.Boolean:
                        __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Molecules.ProductLineBooleanEditor>(73);
                        __builder2.AddAttribute(74, "TrueLabel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TrueLabel));
                        __builder2.AddAttribute(75, "FalseLabel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(FalseLabel));
                        __builder2.AddAttribute(76, "Selected", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(_selected));
                        __builder2.AddAttribute(77, "SelectedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool?>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _selected = __value, _selected))));
                        __builder2.CloseComponent();
                        break;

                    // Reached for any Type other than Integer or Boolean; it renders a text notice
                    // instead of an editor.
                    default:
                        __builder2.OpenElement(78, "p");
                        __builder2.AddContent(79, "No component for ");
                        __builder2.AddContent(80, Type);
                        __builder2.CloseElement();
                        break;
                }
            }
            __builder2.CloseElement();
        }
        ));
        // Price column: skeleton placeholders while loading, otherwise the price breakdown, or an
        // unavailable notice when Disabled.
        __builder.AddAttribute(81, "Price", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(82, "div");
            __builder2.AddAttribute(83, "class", "d-flex flex-column align-items-end");
            // IsLoading is checked before Disabled, so a disabled row still shows skeletons while
            // loading.
            if (IsLoading)
            {
                __builder2.OpenElement(84, "div");
                __builder2.AddAttribute(85, "class", "d-flex flex-column gap-1");
                __builder2.OpenComponent<Skeleton>(86);
                __builder2.AddAttribute(87, "Height", "24px");
                __builder2.AddAttribute(88, "Width", "100px");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(89, "\r\n                    ");
                __builder2.OpenElement(90, "div");
                __builder2.AddAttribute(91, "class", "d-flex flex-row justify-content-between");
                __builder2.OpenComponent<Skeleton>(92);
                __builder2.AddAttribute(93, "Height", "16px");
                __builder2.AddAttribute(94, "Width", "45px");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(95, "\r\n                        ");
                __builder2.OpenComponent<Skeleton>(96);
                __builder2.AddAttribute(97, "Height", "16px");
                __builder2.AddAttribute(98, "Width", "45px");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            else if (!Disabled)
            {
                __builder2.OpenComponent<Evberel.Components.Client.Text>(99);
                __builder2.AddAttribute(100, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.SubHeading));
                __builder2.AddAttribute(101, "DisableMargin", true);
                __builder2.AddAttribute(102, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Above one unit the headline is TotalPrice, otherwise UnitPrice; for example
                    // Quantity 1 with UnitPrice 10 shows 10 whatever TotalPrice holds.
                    __builder3.AddContent(103, _cultureProvider.FormatCurrency(Quantity > 1 ? TotalPrice : UnitPrice));
                }
                ));
                __builder2.CloseComponent();
                // The breakdown row appears only for several units: list unit price, then the
                // effective per-unit price when it is lower, then the localized "each".
                if (Quantity > 1)
                {
                    __builder2.OpenElement(104, "div");
                    __builder2.AddAttribute(105, "class", "d-flex flex-row gap-1");
                    __builder2.OpenComponent<Evberel.Components.Client.Text>(106);
                    // Example: UnitPrice 10, Quantity 4, TotalPrice 36 gives the headline 36, then
                    // 10 struck through, 9 in success styling, and "each".
                    __builder2.AddAttribute(107, "Class", _isDiscountApplied ? "text-muted text-decoration-line-through" : "");
                    __builder2.AddAttribute(108, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                    __builder2.AddAttribute(109, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.AddAttribute(110, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(111, _cultureProvider.FormatCurrency(UnitPrice));
                    }
                    ));
                    __builder2.CloseComponent();
                    // The effective per-unit price is inserted only when it is below the list
                    // price, so without a discount the row reads "10 each".
                    if (_isDiscountApplied)
                    {
                        __builder2.OpenComponent<Evberel.Components.Client.Text>(112);
                        __builder2.AddAttribute(113, "Class", _isDiscountApplied ? "evberel-text--success" : "");
                        __builder2.AddAttribute(114, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                        __builder2.AddAttribute(115, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder2.AddAttribute(116, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.AddContent(117, _cultureProvider.FormatCurrency(_calculatedUnitValue));
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                    // The "each" label takes the success styling only while a discount applies,
                    // matching the discounted price beside it.
                    __builder2.OpenComponent<Evberel.Components.Client.Text>(118);
                    __builder2.AddAttribute(119, "Class", _isDiscountApplied ? "evberel-text--success" : "");
                    __builder2.AddAttribute(120, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Caption));
                    __builder2.AddAttribute(121, "DisableMargin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.AddAttribute(122, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(123, _localizer["each"]);
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
            }
            else
            {
                // Disabled and not loading: the price is replaced by the localized "Unavailable."
                // text in disabled styling.
                __builder2.OpenElement(124, "span");
                __builder2.AddAttribute(125, "class", "evberel-text--disabled");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(126);
                __builder2.AddAttribute(127, "DisableMargin", true);
                __builder2.AddAttribute(128, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.ButtonLarge));
                __builder2.AddAttribute(129, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(130, _localizer["Unavailable."]);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Bridges the Boolean editor binding: reading returns the Selected parameter, and writing
    /// starts HandleSelectedChanged without waiting for it.
    /// </summary>
    private bool? _selected
    {
        get => Selected;
        set => HandleSelectedChanged(value);
    }

    /// <summary>
    /// Effective per-unit price, TotalPrice divided by Quantity, for example 36 / 4 = 9. For a
    /// Quantity of 0 or below it returns 0, so the division never runs with a zero divisor.
    /// </summary>
    private decimal _calculatedUnitValue
    {
        get
        {
            if (Quantity > 0)
            {
                return TotalPrice / Quantity;
            }

            return 0.0M;
        }
    }

    /// <summary>
    /// True only for a positive quantity whose effective price is below UnitPrice; for example 36 /
    /// 4 = 9 &lt; 10 is true, while 40 / 4 = 10 is false.
    /// </summary>
    private bool _isDiscountApplied => Quantity > 0 && _calculatedUnitValue < UnitPrice;

    /// <summary>
    /// Bridges the decimal editors to the int Quantity. Convert.ToInt32 rounds halves to even, so
    /// 2.5 becomes 2 and 3.5 becomes 4, and it throws OverflowException outside the int range.
    /// </summary>
    private decimal _decimalQuantity
    {
        get => Quantity;
        set => HandleQuantityChanged(Convert.ToInt32(value));
    }

    /// <summary>
    /// Forwards the new selection to the parent unless Disabled; no local state changes, so the
    /// editor reflects it only after Selected is updated.
    /// </summary>
    private async Task HandleSelectedChanged(bool? selected)
    {
        if (Disabled)
        {
            return;
        }

        await SelectedChanged.InvokeAsync(selected);
    }

    /// <summary>
    /// Forwards the new quantity unless Disabled, then asks for a re-render so the row reads
    /// whatever Quantity the parent has set by then.
    /// </summary>
    private async Task HandleQuantityChanged(int quantity)
    {
        if (Disabled)
        {
            return;
        }

        await QuantityChanged.InvokeAsync(quantity);
        StateHasChanged();
    }

    /// <summary>
    /// Handles limit events from the bounded stepper. MaxExceeded first opens an error banner, and
    /// then every event is forwarded to QuantityExceeded; nothing happens while Disabled.
    /// </summary>
    private async Task QuantityUpdated(QuantityExceededEvent quantityExceededEvent)
    {
        if (Disabled)
        {
            return;
        }

        if (quantityExceededEvent == QuantityExceededEvent.MaxExceeded)
        {
            // Example: Max 2 and Title "Gloves" produce "Only 2 Gloves allowed per person."
            await OpenErrorBanner($"Only {Max.Value} {Title} allowed per person.");
        }

        await QuantityExceeded.InvokeAsync(quantityExceededEvent);
    }

    /// <summary>
    /// Shows the message as an error-variant banner when the service was injected; the method does
    /// no asynchronous work of its own.
    /// </summary>
    private async Task OpenErrorBanner(string errorMessage)
    {
        _evberelBannerService?.Open(errorMessage, BannerVariant.Error);
    }

    /// <summary>
    /// Determines the min max text for product line item
    /// </summary>
    private string? GetMinMaxText()
    {
        // Repeats the render-time ShowMinMax check, so direct calls also yield no text while the
        // flag is off.
        if (!ShowMinMax)
        {
            return null;
        }

        // Equal limits collapse into one localized "Max {0} per person" entry; for example Min 5
        // and Max 5 give "Max 5 per person".
        if (Min != null && Max != null && Min == Max)
        {
            return _localizer["Max {0} per person", (decimal)Max];
        }

        // Collects the parts that apply; for example Min 2 and Max 10 give "Min 2, Max 10"
        // followed by the localized "per person".
        List<string>? minMaxList = new();

        // A Min of zero or null adds nothing, since it places no real lower limit on the quantity.
        if (Min != null && Min > 0)
        {
            minMaxList.Add($"Min {Min}");
        }

        // int.MaxValue counts as no upper limit and is left out; for example Min 0 and Max
        // int.MaxValue leave the list empty.
        if (Max != null && Max != int.MaxValue)
        {
            minMaxList.Add($"Max {Max}");
        }

        // The parts are joined with a comma and a space, and the localized "per person" suffix is
        // added once at the end.
        if (minMaxList.Count > 0)
        {
            return $"{string.Join(", ", minMaxList)} {_localizer["per person"]}";
        }

        // Returned when no part applies; the caption span is then rendered with no text.
        return null;
    }
}
