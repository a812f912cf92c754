/*
 * Renders an order's payments as a table with two layouts: columns for desktop and a stacked card
 * per payment for mobile. It renders nothing when the order is null or has no payments. Each
 * payment shows its type, its creation date as a short date (blank when absent) and its amount
 * formatted as currency. Payments flagged with a surcharge also get a localized note combining the
 * order's surcharge rate with the payment's surcharge amount. All text comes from the injected
 * localizer and all money formatting from the culture provider. The payment list and both
 * templates are handed to the OrderTable component.
 */
using System.Linq;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared;

public class OrderPaymentDetails : ComponentBase
{
    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    [Inject]
    private IStringLocalizer<OrderPaymentDetails> _localizer { get; set; }

    /// <summary>
    /// EditorRequired only raises a design-time warning, so Order can still be null at runtime; the
    /// guard at the top of the render tree covers that case.
    /// </summary>
    [Parameter, EditorRequired]
    public OrderInfo Order { get; set; }

    /// <summary>
    /// When true, only the "Payments" title is dropped; the divider and the table still render.
    /// </summary>
    [Parameter]
    public bool HideHeading { get; set; }

    /// <summary>
    /// Each frame keeps a fixed sequence number so the renderer can match frames between renders.
    /// Any frame added here needs a number not used elsewhere in this method.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Comparing to true turns the nullable result into a plain bool, so a null Order, null
        // Payments or an empty list all skip the whole block, divider included. Example: Order set
        // with zero payments makes Any() false and renders nothing.
        if (Order?.Payments?.Any() == true)
        {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "mb-3 mb-md-5");
        __builder.OpenElement(2, "div");
        // Bootstrap's d-block d-md-none shows the divider only below the md breakpoint, so it
        // separates sections on small screens only.
        __builder.AddAttribute(3, "class", "d-block d-md-none mb-4");
        __builder.OpenComponent<Divider>(4);
        __builder.CloseComponent();
        __builder.CloseElement();
        if (!HideHeading)
        {
        __builder.OpenElement(5, "div");
        __builder.AddAttribute(6, "class", "d-flex align-items-center mb-2 mb-md-0");
        __builder.OpenComponent<Text>(7);
        __builder.AddAttribute(8, "Typography", (object)(Typography.subtitle2));
        __builder.AddAttribute(9, "DisableMargin", true);
        __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(11, _localizer["Payments"]);
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        }
        // Items is the same Payments sequence tested by the guard, so the table always receives at
        // least one payment.
        __builder.OpenComponent<OrderTable<OrderPaymentInfo>>(12);
        __builder.AddAttribute(13, "Items", (System.Collections.Generic.IEnumerable<Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderPaymentInfo>)(Order.Payments));
        __builder.AddAttribute(14, "DesktopContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<OrderTableColumn<OrderPaymentInfo>>(15);
            __builder2.AddAttribute(16, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Text>(17);
                __builder3.AddAttribute(18, "DisableMargin", true);
                __builder3.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(20, _localizer["Type"]);
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            // The column calls this template once per payment, with the payment passed in as
            // context.
            __builder2.AddAttribute(21, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<OrderPaymentInfo>)((context) => (__builder3) => {
                __builder3.OpenComponent<Text>(22);
                __builder3.AddAttribute(23, "DisableMargin", true);
                __builder3.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(25, context.PaymentType);
                }
                ));
                __builder3.CloseComponent();
                // SurchargeAmount.Value is read without its own check, so HasSurcharge must only
                // be true when SurchargeAmount has a value. Otherwise Nullable.Value throws
                // InvalidOperationException during rendering.
                if (context.HasSurcharge)
                {
                    __builder3.OpenElement(26, "div");
                    __builder3.AddAttribute(27, "class", "evberel-text--disabled");
                    __builder3.OpenComponent<Text>(28);
                    __builder3.AddAttribute(29, "DisableMargin", true);
                    __builder3.AddAttribute(30, "Typography", (object)(Typography.tiny));
                    __builder3.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // {0} takes the rate from the order, not the payment, and {1} takes this
                        // payment's surcharge amount formatted by the culture provider. Example:
                        // with a rate of 1.5 and an amount of 200, the key's text fills in as
                        // "Includes Credit/Debit Card surcharge @ 1.5% of " followed by 200 in the
                        // current currency format, provided the localized resource keeps both
                        // placeholders.
                        __builder4.AddContent(32, _localizer["Includes Credit/Debit Card surcharge @ {0}% of {1}", Order.SurchargeRate, _cultureProvider.FormatCurrency(context.SurchargeAmount.Value)]);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
            }
            ));
            __builder2.CloseComponent();
            // Whitespace markup between the column components; it holds no content the table
            // relies on.
            __builder2.AddMarkupContent(33, "\r\n                ");
            // Narrow spacer column: its header and cell templates are both empty, so it only
            // reserves width through table-column-w-sm.
            __builder2.OpenComponent<OrderTableColumn<OrderPaymentInfo>>(34);
            __builder2.AddAttribute(35, "CellClass", "table-column-w-sm");
            __builder2.AddAttribute(36, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            }
            ));
            __builder2.AddAttribute(37, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<OrderPaymentInfo>)((context) => (__builder3) => {
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(38, "\r\n                ");
            __builder2.OpenComponent<OrderTableColumn<OrderPaymentInfo>>(39);
            __builder2.AddAttribute(40, "CellClass", "table-column-w-md");
            __builder2.AddAttribute(41, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Text>(42);
                __builder3.AddAttribute(43, "DisableMargin", true);
                __builder3.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(45, _localizer["Payment Date"]);
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.AddAttribute(46, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<OrderPaymentInfo>)((context) => (__builder3) => {
                __builder3.OpenComponent<Text>(47);
                __builder3.AddAttribute(48, "DisableMargin", true);
                __builder3.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    // Created is nullable, so a payment with no date shows an empty cell rather
                    // than failing. ToShortDateString formats with the current thread culture, not
                    // the culture provider.
                    __builder4.AddContent(50, context.Created.HasValue ? context.Created.Value.ToShortDateString() : "");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(51, "\r\n                ");
            __builder2.OpenComponent<OrderTableColumn<OrderPaymentInfo>>(52);
            __builder2.AddAttribute(53, "CellClass", "table-column-w-sm");
            // The header and the amount cell both use text-end, so the title lines up with the
            // right-aligned figures.
            __builder2.AddAttribute(54, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Text>(55);
                __builder3.AddAttribute(56, "Class", "text-end");
                __builder3.AddAttribute(57, "DisableMargin", true);
                __builder3.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(59, _localizer["Amount"]);
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.AddAttribute(60, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<OrderPaymentInfo>)((context) => (__builder3) => {
                __builder3.OpenComponent<Text>(61);
                __builder3.AddAttribute(62, "Class", "text-end");
                __builder3.AddAttribute(63, "DisableMargin", true);
                __builder3.AddAttribute(64, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    // The same culture provider formats the amount and the surcharge amount, so
                    // both figures in a row follow one currency format.
                    __builder4.AddContent(65, _cultureProvider.FormatCurrency(context.Amount));
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // Mobile card per payment: the date on its own line, then the type and the amount on one
        // row pushed to opposite ends by justify-content-between, then the optional surcharge
        // note.
        __builder.AddAttribute(66, "MobileTemplate", (Microsoft.AspNetCore.Components.RenderFragment<OrderPaymentInfo>)((context) => (__builder2) => {
            __builder2.OpenElement(67, "div");
            __builder2.AddAttribute(68, "class", "d-flex flex-column gap-2 mb-3");
            __builder2.OpenElement(69, "div");
            __builder2.OpenComponent<Text>(70);
            __builder2.AddAttribute(71, "DisableMargin", true);
            __builder2.AddAttribute(72, "Typography", (object)(Typography.tiny));
            __builder2.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // Uses the same blank-when-missing date rule as the desktop Payment Date column.
                __builder3.AddContent(74, context.Created.HasValue ? context.Created.Value.ToShortDateString() : "");
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(75, "\r\n                    ");
            __builder2.OpenElement(76, "div");
            __builder2.AddAttribute(77, "class", "d-flex justify-content-between align-items-center");
            __builder2.OpenComponent<Text>(78);
            __builder2.AddAttribute(79, "DisableMargin", true);
            __builder2.AddAttribute(80, "Typography", (object)(Typography.tiny));
            __builder2.AddAttribute(81, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(82, context.PaymentType);
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(83, "\r\n                        ");
            __builder2.OpenComponent<Text>(84);
            __builder2.AddAttribute(85, "DisableMargin", true);
            __builder2.AddAttribute(86, "Typography", (object)(Typography.tiny));
            __builder2.AddAttribute(87, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(88, _cultureProvider.FormatCurrency(context.Amount));
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            // Same condition and message as the desktop cell, including the reliance on
            // SurchargeAmount having a value, but in caption typography instead of tiny.
            if (context.HasSurcharge)
            {
            __builder2.OpenElement(89, "div");
            __builder2.AddAttribute(90, "class", "evberel-text--disabled");
            __builder2.OpenComponent<Text>(91);
            __builder2.AddAttribute(92, "DisableMargin", true);
            __builder2.AddAttribute(93, "Typography", (object)(Typography.caption));
            __builder2.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(95, _localizer["Includes Credit/Debit Card surcharge @ {0}% of {1}", Order.SurchargeRate, _cultureProvider.FormatCurrency(context.SurchargeAmount.Value)]);
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            }
            // Closes the card div, so each payment's date, amount row and note stay grouped in one
            // flex column with a gap of 2.
            __builder2.CloseElement();
        }
        ));
        // Closes the OrderTable, then the outer div opened inside the guard. Both sit inside the
        // if-block, so no wrapper markup is emitted when there are no payments.
        __builder.CloseComponent();
        __builder.CloseElement();
        }
    }
}
