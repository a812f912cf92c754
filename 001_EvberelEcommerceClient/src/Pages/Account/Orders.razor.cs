/*
 * Builds the markup for the orders page: a localized title, an Order History heading, and an
 * ActivityStatusView bound to _pastOrdersMonitor. Its Initializing and Loading fragments both show
 * the same Loader message, while its Loaded fragment shows either the order table with pagination
 * or a no-orders warning. The table gets _orders.Content plus two layouts of the same rows:
 * DesktopContent declares five columns, and MobileTemplate renders one card per order. Both
 * layouts link each order to its detail route and show the total either in currency format or as
 * the localized As per Agent text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.Client.Shared.Layouts;

using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.Client.Pages.Account
{
    public partial class Orders
    {
        /// <summary>
        /// The first integer of each builder call is a sequence number the renderer uses to diff
        /// successive renders, so each source position keeps a fixed number. Every Open call must
        /// be matched by a Close at the same nesting level or the tree is malformed.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The page title is the localized "Orders" string, passed as child content.
            __builder.OpenComponent<global::Evberel.Ecommerce.Client.Shared.Components.EvberelTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(2, _localizer["Orders"]);
            }
            ));
            __builder.CloseComponent();
            // Literal whitespace between sibling nodes is emitted as markup so the output spacing
            // matches the template.
            __builder.AddMarkupContent(3, "\r\n\r\n");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "py-4");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "container");
            // The heading sits in its own mb-3 div inside the container, above the status view.
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "mb-3");
            // Text is rendered as h5 with its margin disabled, leaving spacing to the mb-3
            // wrapper.
            __builder.OpenComponent<global::Evberel.Components.Client.Text>(10);
            __builder.AddAttribute(11, "DisableMargin", true);
            __builder.AddAttribute(12, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(global::Evberel.Components.Client.Typography.h5));
            __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(14, _localizer["Order History"]);
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\r\n\r\n        ");
            // Which of the three fragments appears is decided by ActivityStatusView from the
            // monitor that Orders.cs drives.
            __builder.OpenComponent<global::TraderX.Core.Essentials.Client.Components.ActivityStatusView>(16);
            // TypeCheck only makes the argument compile as IStateMonitor; the same
            // _pastOrdersMonitor instance used by the search is passed through.
            __builder.AddAttribute(17, "Monitor", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TraderX.Core.Shared.Client.StateManagement.IStateMonitor>(_pastOrdersMonitor));
            // Initializing and Loading carry identical Loader content, so the user sees the same
            // message before the first search and during later ones.
            __builder.AddAttribute(18, "Initializing", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Evberel.Ecommerce.Client.Shared.Components.Loader>(19);
                __builder2.AddAttribute(20, "Message", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_localizer["We're loading your orders."]));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(21, "Loading", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Evberel.Ecommerce.Client.Shared.Components.Loader>(22);
                __builder2.AddAttribute(23, "Message", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_localizer["We're loading your orders."]));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(24, "Loaded", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // A null _orders, a null Content or an empty Content all fail this test and fall
                // through to the no-orders warning. For example, a result with TotalElements 25
                // but an empty Content on page 4 still shows the warning, not the table.
                if (_orders?.Content?.Any() == true)
                {
                    __builder2.OpenElement(25, "div");
                    __builder2.AddAttribute(26, "class", "d-flex flex-column gap-3");
                    __builder2.OpenComponent<global::Evberel.Ecommerce.Client.Shared.OrderTable<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(27);
                    // Content is known to be non-null and non-empty here because of the check
                    // above.
                    __builder2.AddAttribute(28, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(_orders.Content));
                    // DesktopContent holds the column definitions; each OrderTableColumn below is
                    // one column, and their order here is the display order.
                    __builder2.AddAttribute(29, "DesktopContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Evberel.Ecommerce.Client.Shared.OrderTableColumn<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(30);
                        // For points the column at OrderReference as an expression, which the
                        // column component can inspect.
                        __builder3.AddAttribute(31, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo, System.Object>>>(o => o.OrderReference));
                        // HeaderContent supplies an explicit localized header for this column.
                        __builder3.AddAttribute(32, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Evberel.Components.Client.Text>(33);
                            __builder4.AddAttribute(34, "DisableMargin", true);
                            __builder4.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(36, _localizer["Order Reference"]);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        // CellContent is a RenderFragment of OrderListInfo, so context is the
                        // row's order and the cell is rebuilt per row.
                        __builder3.AddAttribute(37, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>)((context) => (__builder4) => {
                            __builder4.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(38);
                            // Links to the detail route by reference; an order with reference A100
                            // links to /account/overview/orders/A100.
                            __builder4.AddAttribute(39, "href", $"/account/overview/orders/{context.OrderReference}");
                            __builder4.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Evberel.Components.Client.Text>(41);
                                __builder5.AddAttribute(42, "DisableMargin", true);
                                __builder5.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.AddContent(44, context.OrderReference);
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(45, "\r\n                                ");
                        __builder3.OpenComponent<global::Evberel.Ecommerce.Client.Shared.OrderTableColumn<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(46);
                        // The Placed column gives no HeaderContent here, only a cell fragment.
                        __builder3.AddAttribute(47, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo, System.Object>>>(o => o.Placed));
                        __builder3.AddAttribute(48, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>)((context) => (__builder4) => {
                            __builder4.OpenComponent<global::Evberel.Components.Client.Text>(49);
                            __builder4.AddAttribute(50, "DisableMargin", true);
                            __builder4.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                // ToShortDateString uses the current culture's short date pattern,
                                // so the cell format follows the thread culture.
                                __builder5.AddContent(52, context.Placed.ToShortDateString());
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(53, "\r\n                                ");
                        // This column has no For expression; its header and cell both come from
                        // the fragments given here and show PlacedBy.
                        __builder3.OpenComponent<global::Evberel.Ecommerce.Client.Shared.OrderTableColumn<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(54);
                        __builder3.AddAttribute(55, "HeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Evberel.Components.Client.Text>(56);
                            __builder4.AddAttribute(57, "DisableMargin", true);
                            __builder4.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(59, _localizer["Placed By"]);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.AddAttribute(60, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>)((context) => (__builder4) => {
                            __builder4.OpenComponent<global::Evberel.Components.Client.Text>(61);
                            __builder4.AddAttribute(62, "DisableMargin", true);
                            __builder4.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(64, context.PlacedBy);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(65, "\r\n                                ");
                        __builder3.OpenComponent<global::Evberel.Ecommerce.Client.Shared.OrderTableColumn<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(66);
                        // The Status column passes only For, with no header or cell fragment.
                        __builder3.AddAttribute(67, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo, System.Object>>>(o => o.Status));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(68, "\r\n                                ");
                        __builder3.OpenComponent<global::Evberel.Ecommerce.Client.Shared.OrderTableColumn<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>>(69);
                        __builder3.AddAttribute(70, "For", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo, System.Object>>>(o => o.OrderTotal));
                        // OrderTotal is nullable, so its cell must handle both cases.
                        __builder3.AddAttribute(71, "CellContent", (Microsoft.AspNetCore.Components.RenderFragment<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>)((context) => (__builder4) => {
                            __builder4.OpenComponent<global::Evberel.Components.Client.Text>(72);
                            __builder4.AddAttribute(73, "DisableMargin", true);
                            __builder4.AddAttribute(74, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                // A total with a value is formatted by
                                // _cultureProvider.FormatCurrency. A null total shows the
                                // localized "As per Agent" text instead, and the same rule is
                                // repeated in the mobile card below, so the two must be changed
                                // together.
                                if (context.OrderTotal.HasValue)
                                {
                                    __builder5.AddContent(75, _cultureProvider.FormatCurrency(context.OrderTotal.Value));
                                }
                                else
                                {
                                    __builder5.AddContent(76, _localizer["As per Agent"]);
                                }
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    // MobileTemplate is a per-item fragment; each order becomes its own card
                    // showing the same fields as the desktop columns in a stacked layout.
                    __builder2.AddAttribute(77, "MobileTemplate", (Microsoft.AspNetCore.Components.RenderFragment<global::Evberel.Ecommerce.ViewModel.Shared.Models.Order.OrderListInfo>)((context) => (__builder3) => {
                        __builder3.OpenElement(78, "div");
                        // The card container stacks three rows: reference and status, date and
                        // placed-by, then total and a View button.
                        __builder3.AddAttribute(79, "class", "d-flex flex-column gap-3 mb-4 card p-2 rounded-0");
                        __builder3.OpenElement(80, "div");
                        // The first row puts reference and status at opposite ends using
                        // justify-content-between.
                        __builder3.AddAttribute(81, "class", "d-flex align-items-center justify-content-between");
                        __builder3.OpenComponent<global::Evberel.Components.Client.Text>(82);
                        __builder3.AddAttribute(83, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(global::Evberel.Components.Client.Typography.h6));
                        __builder3.AddAttribute(84, "DisableMargin", true);
                        __builder3.AddAttribute(85, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(86, context.OrderReference);
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(87, "\r\n                                        ");
                        __builder3.OpenComponent<global::Evberel.Components.Client.Text>(88);
                        __builder3.AddAttribute(89, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(global::Evberel.Components.Client.Typography.h6));
                        __builder3.AddAttribute(90, "DisableMargin", true);
                        __builder3.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // Status is written as its value directly, without localization.
                            __builder4.AddContent(92, context.Status);
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(93, "\r\n                                    ");
                        __builder3.OpenElement(94, "div");
                        // row-cols-2 with g-0 lays the date and PlacedBy side by side in two equal
                        // columns with no gutter.
                        __builder3.AddAttribute(95, "class", "d-flex row row-cols-2 g-0");
                        __builder3.OpenComponent<global::Evberel.Components.Client.Text>(96);
                        __builder3.AddAttribute(97, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(global::Evberel.Components.Client.Typography.body1));
                        __builder3.AddAttribute(98, "DisableMargin", true);
                        __builder3.AddAttribute(99, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(100, context.Placed.ToShortDateString());
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(101, "\r\n                                        ");
                        __builder3.OpenComponent<global::Evberel.Components.Client.Text>(102);
                        // Right-aligns PlacedBy so it lines up with the card's right edge opposite
                        // the date.
                        __builder3.AddAttribute(103, "Class", "text-end");
                        __builder3.AddAttribute(104, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(global::Evberel.Components.Client.Typography.body1));
                        __builder3.AddAttribute(105, "DisableMargin", true);
                        __builder3.AddAttribute(106, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(107, context.PlacedBy);
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(108, "\r\n                                    ");
                        __builder3.OpenElement(109, "div");
                        // The last row places the total on the left and the View button on the
                        // right.
                        __builder3.AddAttribute(110, "class", "d-flex align-items-center justify-content-between");
                        __builder3.OpenComponent<global::Evberel.Components.Client.Text>(111);
                        __builder3.AddAttribute(112, "Typography", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Typography>(global::Evberel.Components.Client.Typography.body2));
                        __builder3.AddAttribute(113, "DisableMargin", true);
                        __builder3.AddAttribute(114, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // Same null rule as the desktop Order Total cell: formatted currency
                            // when present, otherwise "As per Agent".
                            if (context.OrderTotal.HasValue)
                            {
                                __builder4.AddContent(115, _cultureProvider.FormatCurrency(context.OrderTotal.Value));
                            }
                            else
                            {
                                __builder4.AddContent(116, _localizer["As per Agent"]);
                            }
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(117, "\r\n                                        ");
                        // The button uses an Href to the same detail route as the desktop NavLink,
                        // so both layouts open the same page for a given order.
                        __builder3.OpenComponent<global::Evberel.Components.Client.Button>(118);
                        __builder3.AddAttribute(119, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.Variant>(global::Evberel.Components.Client.Variant.filled));
                        __builder3.AddAttribute(120, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Evberel.Components.Client.ButtonSize>(global::Evberel.Components.Client.ButtonSize.Small));
                        __builder3.AddAttribute(121, "Href", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>($"/account/overview/orders/{context.OrderReference}"));
                        // CssClass applies the primary background and white text on top of the
                        // filled variant.
                        __builder3.AddAttribute(122, "CssClass", "evberel-bg--primary text-white");
                        __builder3.AddAttribute(123, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddContent(124, _localizer["View"]);
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    ));
                    // This closes the OrderTable only; the pagination below sits inside the same
                    // flex column div, under the table.
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(125, "\r\n                        \r\n                        ");
                    // PageSize 10 must stay equal to the Take and the Skip multiplier used by the
                    // search in Orders.cs, or page numbers and offsets will disagree.
                    __builder2.OpenComponent<global::Evberel.Ecommerce.Client.Shared.Components.Pagination>(126);
                    __builder2.AddAttribute(127, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(10));
                    // The null fallback gives 0. It cannot be reached here because _orders was
                    // non-null to enter this branch, but it keeps the expression valid on its own.
                    __builder2.AddAttribute(128, "TotalElements", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_orders?.TotalElements ?? 0));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
                else
                {
                    // Shown for any result that failed the check above, including a failed or null
                    // search result.
                    __builder2.OpenComponent<global::Evberel.Ecommerce.Client.Shared.Components.NoContentWarning>(129);
                    __builder2.AddAttribute(130, "Message", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_localizer["There are no orders for you to review."]));
                    __builder2.CloseComponent();
                }
            }
            ));
            // These three closes end the ActivityStatusView, the container div and the outer py-4
            // div, in reverse order of opening.
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
