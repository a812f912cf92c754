/*
 * Renders a list of guest payment-plan items through the shared OrderTable, giving it the
 * Installments list plus two layouts of the same six fields: desktop columns (due date, guest,
 * product, payment plan, masked card, amount) and a per-item mobile template. Header text comes
 * from the injected string localizer, amounts from the injected culture provider, and due dates
 * from DateTime's short date format. When Installments is null or empty the method emits nothing,
 * so there is no table, no header row and no empty-state text. The component keeps no state of its
 * own and rebuilds the tree from the current parameter on each render.
 */
using System.Collections.Generic;
using System.Linq;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Account.Payment;

public class InstallmentContent : ComponentBase
{
    /// <summary>
    /// Formats each item's amount as currency in both layouts; due dates do not pass through it.
    /// </summary>
    [Inject]
    private ICultureProvider _cultureProvider { get; set; }

    /// <summary>
    /// Keys are the English header texts; when no resource matches, IStringLocalizer returns the
    /// key itself, so the headers still read in English.
    /// </summary>
    [Inject]
    private IStringLocalizer<InstallmentContent> _localizer { get; set; }

    /// <summary>
    /// Passed unchanged to OrderTable as Items; this component neither sorts nor filters the list.
    /// </summary>
    [Parameter]
    public List<GuestPaymentPlanInfo> Installments { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A null list makes the ?. call yield null, which ?? turns into false, and an empty list
        // makes Any() return false; in both cases the method returns without adding anything to
        // the tree.
        if (Installments?.Any() ?? false)
        {
            // The numbers given to the builder mark fixed positions in the render tree that
            // Blazor's diffing compares between renders, so they are constants rather than
            // counters and must stay unique when lines are added or moved.
            __builder.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTable<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(0);
            __builder.AddAttribute(1, "Items", Installments);
            // DesktopContent adds six OrderTableColumn children in display order; each pairs a
            // HeaderContent fragment with a CellContent fragment that receives the row's item as
            // context.
            __builder.AddAttribute(2, "DesktopContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTableColumn<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(3);
                // Header fragments look up the localizer on every render, so a change in the
                // localizer's culture shows on the next render.
                __builder2.AddAttribute(4, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(5, _localizer["Due Date"]);
                }
                ));
                // ToShortDateString uses the current thread culture's short date pattern rather
                // than the injected culture provider, so the order of day and month follows that
                // thread culture.
                __builder2.AddAttribute(6, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(7);
                    __builder3.AddAttribute(8, "DisableMargin", true);
                    // Every desktop cell uses the TableCell typography with DisableMargin set, so
                    // the six columns share the same Text settings apart from the guest and
                    // product extras.
                    __builder3.AddAttribute(9, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                    __builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(11, context.DueDate.ToShortDateString());
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                // The markup between columns is only whitespace text and adds no cell.
                __builder2.AddMarkupContent(12, "\r\n            ");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTableColumn<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(13);
                // The guest column has its own payment-plan__payee cell class, and its cell passes
                // the guest name both as Title and as visible content, with text-nowrap on the
                // Text.
                __builder2.AddAttribute(14, "CellClass", "payment-plan__payee");
                __builder2.AddAttribute(15, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(16, _localizer["Guest"]);
                }
                ));
                __builder2.AddAttribute(17, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(18);
                    __builder3.AddAttribute(19, "DisableMargin", true);
                    __builder3.AddAttribute(20, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(context.GuestName));
                    __builder3.AddAttribute(21, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                    __builder3.AddAttribute(22, "class", "text-nowrap");
                    __builder3.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(24, context.GuestName);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(25, "\r\n            ");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTableColumn<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(26);
                // The product column follows the guest column: its own cell class and the
                // description given both as Title and as content, but without the text-nowrap
                // class used on the guest cell.
                __builder2.AddAttribute(27, "CellClass", "payment-plan__product");
                __builder2.AddAttribute(28, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(29, _localizer["Product"]);
                }
                ));
                __builder2.AddAttribute(30, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(31);
                    __builder3.AddAttribute(32, "DisableMargin", true);
                    __builder3.AddAttribute(33, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(context.ProductDescription));
                    __builder3.AddAttribute(34, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                    __builder3.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(36, context.ProductDescription);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\r\n            ");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTableColumn<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(38);
                __builder2.AddAttribute(39, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(40, _localizer["Payment Plan"]);
                }
                ));
                __builder2.AddAttribute(41, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(42);
                    __builder3.AddAttribute(43, "DisableMargin", true);
                    __builder3.AddAttribute(44, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                    __builder3.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // AddContent writes the payment plan value as text; if it is null the cell
                        // is left empty.
                        __builder4.AddContent(46, context.PaymentPlan);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\r\n            ");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTableColumn<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(48);
                __builder2.AddAttribute(49, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(50, _localizer["Credit/Debit Card"]);
                }
                ));
                __builder2.AddAttribute(51, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(52);
                    __builder3.AddAttribute(53, "DisableMargin", true);
                    __builder3.AddAttribute(54, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                    __builder3.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // The card column shows the item's MaskedCardNumber exactly as supplied;
                        // no masking happens here.
                        __builder4.AddContent(56, context.MaskedCardNumber);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(57, "\r\n            ");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.OrderTableColumn<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>>(58);
                __builder2.AddAttribute(59, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(60, _localizer["Amount"]);
                }
                ));
                __builder2.AddAttribute(61, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<Evberel.Components.Client.Text>(62);
                    __builder3.AddAttribute(63, "DisableMargin", true);
                    __builder3.AddAttribute(64, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                    __builder3.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        // Amount is unwrapped with .Value before formatting, so each item is
                        // expected to have its amount set; the currency symbol, separators and
                        // decimals come from the culture provider.
                        __builder4.AddContent(66, _cultureProvider.FormatCurrency(context.Amount.Value));
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // MobileTemplate lays out one item as three stacked blocks instead of columns: the due
            // date on its own, then guest and product on full-width lines, then plan, card and
            // amount side by side.
            __builder.AddAttribute(67, "MobileTemplate", (Microsoft.AspNetCore.Components.RenderFragment<Evberel.Ecommerce.ViewModel.Shared.Models.GuestPaymentPlanInfo>)((context) => (__builder2) =>
            {
                // This due date has no Typography attribute, so it gets Text's default style,
                // unlike every other field in both layouts, which uses TableCell.
                __builder2.OpenElement(68, "div");
                __builder2.AddAttribute(69, "class", "d-flex justify-content-between w-100");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(70);
                __builder2.AddAttribute(71, "DisableMargin", true);
                __builder2.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // Uses the same thread-culture short date format as the desktop Due Date
                    // column.
                    __builder3.AddContent(73, context.DueDate.ToShortDateString());
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(74, "\r\n            ");
                __builder2.OpenElement(75, "div");
                __builder2.AddAttribute(76, "class", "row g-0 w-100");
                // Guest and product each take col-12, the full width of the gutterless g-0 row, so
                // they stack one above the other.
                __builder2.OpenElement(77, "div");
                __builder2.AddAttribute(78, "class", "col-12");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(79);
                __builder2.AddAttribute(80, "Class", "text-nowrap");
                __builder2.AddAttribute(81, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                __builder2.AddAttribute(82, "DisableMargin", true);
                __builder2.AddAttribute(83, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // Here the guest name has no Title, unlike the desktop guest cell.
                    __builder3.AddContent(84, context.GuestName);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(85, "\r\n                ");
                __builder2.OpenElement(86, "div");
                __builder2.AddAttribute(87, "class", "col-12");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(88);
                __builder2.AddAttribute(89, "Class", "text-nowrap");
                __builder2.AddAttribute(90, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                __builder2.AddAttribute(91, "DisableMargin", true);
                __builder2.AddAttribute(92, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(93, context.ProductDescription);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(94, "\r\n            ");
                __builder2.OpenElement(95, "div");
                // The last row splits the twelve grid columns as 3 + 6 + 3 among plan, card and
                // amount, and mb-3 adds bottom margin that separates one item from the next.
                __builder2.AddAttribute(96, "class", "row g-0 w-100 mb-3");
                __builder2.OpenElement(97, "div");
                // The plan and card cells pair overflow-hidden and the ellipsis class on the
                // wrapper with text-nowrap on the Text, so a value too long for its column is cut
                // off on one line rather than wrapping.
                __builder2.AddAttribute(98, "class", "col-3 overflow-hidden text-overflow-ellipsis");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(99);
                __builder2.AddAttribute(100, "Class", "text-nowrap");
                __builder2.AddAttribute(101, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                __builder2.AddAttribute(102, "DisableMargin", true);
                __builder2.AddAttribute(103, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(104, context.PaymentPlan);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(105, "\r\n                ");
                __builder2.OpenElement(106, "div");
                __builder2.AddAttribute(107, "class", "col-6 overflow-hidden text-overflow-ellipsis px-2");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(108);
                __builder2.AddAttribute(109, "Class", "text-nowrap");
                __builder2.AddAttribute(110, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                __builder2.AddAttribute(111, "DisableMargin", true);
                __builder2.AddAttribute(112, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(113, context.MaskedCardNumber);
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(114, "\r\n                ");
                __builder2.OpenElement(115, "div");
                // The amount cell has no overflow handling; justify-content-end pushes the
                // formatted currency to the right edge so amounts line up across items.
                __builder2.AddAttribute(116, "class", "col-3 d-flex justify-content-end");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(117);
                __builder2.AddAttribute(118, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>((Evberel.Components.Client.Typography.TableCell)));
                __builder2.AddAttribute(119, "DisableMargin", true);
                __builder2.AddAttribute(120, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // Same .Value unwrap and FormatCurrency call as the desktop Amount column, so
                    // both layouts show identical amount text.
                    __builder3.AddContent(121, _cultureProvider.FormatCurrency(context.Amount.Value));
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Closing the component ends its attribute list; whenever the list has items, both
            // layouts are supplied together.
            __builder.CloseComponent();
        }
    }
}
