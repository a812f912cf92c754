/*
 * Renders one account order as a stack of sections in a fixed order: one product table per guest,
 * ticket lines, extra lines, a single surcharge row, payment details, and a per-guest installment
 * schedule. BuildRenderTree decides which sections appear from OrderInfo. It hands each section's
 * rows to the EvberelTable component as a columns fragment for desktop and a per-item template for
 * mobile. The small Add* helpers each wrap their output in a region, so every helper numbers its
 * own frames from zero whatever sequence the caller passes. Localized strings and currency
 * formatting come from the two injected services at render time.
 */
using System.Collections.Generic;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using Evberel.Ecommerce.Client.Shared.Components.EvberelTable;
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Evberel.Ecommerce.ViewModel.Shared.Models.Product;
using Microsoft.AspNetCore.Components.Web;
using TraderX.Core.Essentials.Shared.Extensions;
using TraderX.Core.Essentials.Shared.Services;
using Evberel.Components.Shared;

namespace Evberel.Ecommerce.Client.Shared.Components
{
    public class ViewOrderTable : ComponentBase
    {
        /// <summary>
        /// SVG path markup handed to the Icon component by AddPaymentPlanIcon; it is inserted as
        /// raw markup rather than encoded text.
        /// </summary>
        private const string PaymentPlanIconMarkup = "<path fill=\"currentColor\" d=\"M12 2C6.486 2 2 6.486 2 12s4.486 10 10 10a9.954 9.954 0 0 0 3-.46v-2.13a7.946 7.946 0 0 1-3 .59c-4.411 0-8-3.589-8-8s3.589-8 8-8c3.35 0 6.22 2.072 7.41 5h2.13C20.261 4.947 16.468 2 12 2Zm-1 4v5.586l-3.707 3.707 1.414 1.414L13 12.414V6h-2Zm8.404 5v1.463c-.363.044-2.404.41-2.404 2.754 0 3.42 3.967 2.405 3.967 4.687 0 1.142-.773 1.17-.93 1.17-.143 0-1.084.072-1.084-1.676h-2.02c0 2.961 2.244 3.197 2.577 3.24V24h1.07v-1.361c.361-.043 2.406-.365 2.406-2.748 0-3.282-3.985-2.653-3.986-4.666 0-1.153.953-1.19 1.096-1.19.262 0 .884.222.884 1.627H23c0-2.689-2.175-3.109-2.518-3.172V11h-1.078Z\"/>";

        /// <summary>
        /// Shared fragment that renders nothing, used as the header of columns that only pad a
        /// table to four columns.
        /// </summary>
        private static readonly RenderFragment EmptyHeader = builder => { };

        /// <summary>
        /// Required: BuildRenderTree reads Guests, TicketLines and Surcharge without null checks,
        /// so a null OrderInfo or a null one of those members throws during rendering.
        /// </summary>
        [Parameter]
        public AccountOrderInfo OrderInfo { get; set; }

        /// <summary>
        /// Raised by the Reservations button with the clicked line's core info, the owning guest's
        /// id and the line's product description.
        /// </summary>
        [Parameter]
        public EventCallback<(CoreOrderLineInfo OrderLineInfo, int GuestId, string ProductName)> OnReservationClick { get; set; }

        [Inject]
        private IStringLocalizer<ViewOrderTable> _localizer { get; set; }

        [Inject]
        private ICultureProvider _cultureProvider { get; set; }

        /// <summary>
        /// Sections are emitted in reading order, and each top-level call uses its own sequence
        /// number so the renderer can diff sections independently when some of them appear or
        /// disappear between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (OrderInfo.Guests.Any())
            {
                foreach (var guest in OrderInfo.Guests)
                {
                    // The heading is rendered twice, once per breakpoint (see AddHeading), with a
                    // larger style on desktop than on mobile.
                    AddHeading(builder, 0, guest.Label, Typography.H5, Typography.H4);
                    // GuestLineColumns and GuestLineMobile both take the guest so the Actions cell
                    // can check the guest id and pass it to the reservation callback.
                    AddTable(builder, 1, guest.Lines, "align-baseline", GuestLineColumns(guest), line => GuestLineMobile(guest, line));
                    // Adds spacing only between guests. The comparison is by GuestId, so if a
                    // later guest shares the last guest's id (including both being null), the
                    // spacer is skipped after the earlier guest as well. Last() is evaluated again
                    // on every iteration.
                    if (guest.GuestId != OrderInfo.Guests.Last().GuestId)
                    {
                        builder.AddMarkupContent(2, "<div class=\"py-md-2 mb-md-3\"></div>");
                    }
                }
            }

            if (OrderInfo.TicketLines.Any())
            {
                AddHeading(builder, 3, _localizer["Tickets"].Value, Typography.H3, Typography.H4);
                // Tickets centre the quantity cell and header and label the amount column "Price";
                // extras below use "Amount" and leave quantity uncentred.
                AddTable(builder, 4, OrderInfo.TicketLines, null, SimpleLineColumns("table-column-w-sm text-center", "text-center", "Price"), SimpleLineMobile);
            }

            // Unlike Guests and TicketLines, ExtraLines may be null; the null-conditional makes a
            // null list behave like an empty one.
            if (OrderInfo.ExtraLines?.Any() == true)
            {
                AddHeading(builder, 5, _localizer["Extras"].Value, Typography.H3, Typography.H4);
                AddTable(builder, 6, OrderInfo.ExtraLines, null, SimpleLineColumns("table-column-w-sm", null, "Amount"), SimpleLineMobile);
            }

            if (OrderInfo.Surcharge.HasSurcharges)
            {
                // The surcharge is wrapped in a one-item list so it can reuse the table component.
                // Its column classes match the guest table (lg, sm, md, md), so the surcharge
                // total lines up under the guest amount column.
                AddTable(builder, 7, new List<AccountOrderSurchargeInfo> { OrderInfo.Surcharge }, "border-0", SurchargeColumns(), SurchargeMobile);
            }

            // Payment history is suppressed entirely when pricing is hidden, even if payments
            // exist.
            if (OrderInfo.PaymentInfo?.Any() == true && !OrderInfo.HidePricing)
            {
                AddDivider(builder, 8);
                AddHeading(builder, 9, _localizer["Payment Details"].Value, Typography.H2, Typography.H4);
                AddTable(builder, 10, OrderInfo.PaymentInfo, null, PaymentColumns(), PaymentMobile);
            }

            // Needs both guests and the payment-plan flag. A guest whose Installments is null or
            // empty gets neither a heading nor a table, so the section can show only its title.
            if (OrderInfo.Guests.Any() && OrderInfo.HasPaymentPlan)
            {
                AddDivider(builder, 11);
                AddHeading(builder, 12, _localizer["On Payment Plan"].Value, Typography.H2, Typography.H4);

                foreach (var guest in OrderInfo.Guests)
                {
                    if (guest.Installments != null && guest.Installments.Any())
                    {
                        AddHeading(builder, 13, guest.Label, Typography.H5, Typography.Subtitle1);
                        // Passing a null mobile template leaves the table's own MobileTemplate
                        // untouched; the mobile view of installments is instead built by hand just
                        // below.
                        AddTable(builder, 14, guest.Installments, null, InstallmentColumns(), null);

                        builder.OpenElement(15, "div");
                        // d-md-none shows this card only below the md breakpoint, where it stands
                        // in for the table above.
                        builder.AddAttribute(16, "class", "d-flex d-md-none flex-column gap-2 card p-2 mb-3");
                        // Groups installments by product description so each product name is
                        // printed once above its dates. GroupBy keeps groups in the order their
                        // first item appears, and items inside a group keep their original order.
                        foreach (var installmentGroup in guest.Installments.GroupBy(i => i.ProductDescription))
                        {
                            builder.OpenElement(17, "div");
                            builder.AddAttribute(18, "class", "overflow-hidden text-overflow-ellipsis");
                            AddText(builder, 19, installmentGroup.Key, Typography.Body2, "text-nowrap");
                            builder.CloseElement();

                            foreach (var installment in installmentGroup)
                            {
                                builder.OpenElement(20, "div");
                                builder.AddAttribute(21, "class", "d-flex justify-content-between w-100");
                                AddText(builder, 22, DateExtensions.ToShortDateString(installment.DueDate), Typography.Body2, "text-nowrap");
                                AddTextFragment(builder, 23, amount =>
                                {
                                    // The asterisk marks installments that include the card
                                    // surcharge; it refers to the footnote rendered after all
                                    // guests.
                                    amount.AddContent(0, installment.IncludesSurcharge ? "*" : "");
                                    amount.AddContent(1, _cultureProvider.FormatCurrency(installment.Amount));
                                }, Typography.Body2);
                                builder.CloseElement();
                            }
                        }
                        builder.CloseElement();
                    }
                }

                // The footnote depends only on the order having surcharges, not on whether any
                // installment shown actually carries an asterisk.
                if (OrderInfo.Surcharge.HasSurcharges)
                {
                    builder.OpenElement(24, "div");
                    builder.AddAttribute(25, "class", "text-muted");
                    // Rate and PaymentPlanTotal are read with .Value, so both must be set whenever
                    // HasSurcharges is true. The "0.##" format drops trailing zeros: a rate of
                    // 2.50 prints as 2.5, 3 as 3, and 1.256 rounds to 1.26.
                    AddText(builder, 26, _localizer["*Credit/Debit Card surcharge included on Installment Payments @ {0}% totaling {1}.", OrderInfo.Surcharge.Rate.Value.ToString("0.##"), _cultureProvider.FormatCurrency(OrderInfo.Surcharge.PaymentPlanTotal.Value)].Value, Typography.Caption);
                    builder.CloseElement();
                }
            }
        }

        /// <summary>
        /// Four columns whose width classes are repeated by SurchargeColumns and InstallmentColumns
        /// so those tables align with this one.
        /// </summary>
        private RenderFragment GuestLineColumns(AccountOrderGuest guest) => builder =>
        {
            AddColumn<AccountOrderLine>(builder, 0, "table-column-w-lg", Header("Product"), line => cell =>
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "d-flex flex-column gap-2");
                AddText(cell, 2, line.ProductDescription);
                // The payment-plan row with icon and description appears only for lines bought on
                // a plan.
                if (line.PaymentPlanInfo != null)
                {
                    cell.OpenElement(3, "div");
                    cell.AddAttribute(4, "class", "d-flex gap-2 align-items-center");
                    AddPaymentPlanIcon(cell, 5);
                    AddText(cell, 6, line.PaymentPlanInfo.Description, Typography.Body2);
                    cell.CloseElement();
                }
                cell.CloseElement();
            });

            AddColumn<AccountOrderLine>(builder, 1, "text-center table-column-w-sm", Header("Quantity", "text-center"), line => cell =>
                AddText(cell, 0, line.Quantity, cssClass: "text-center"));

            AddColumn<AccountOrderLine>(builder, 2, "table-column-w-md", Header("Amount"), line => cell =>
                AddTextFragment(cell, 0, amount =>
                {
                    amount.OpenElement(0, "div");
                    amount.AddAttribute(1, "class", "d-flex flex-column gap-2");
                    // With HidePricing set, FormatPrice shows the "As per Agent" text instead of
                    // the total.
                    AddText(amount, 2, FormatPrice(line.LineTotal));
                    // Lifted comparison: a null PaymentPlanInfo or a null TotalAdminFee compares
                    // as false, so no fee row appears. The fee is formatted directly, so unlike
                    // the line total it is not hidden by HidePricing.
                    if (line.PaymentPlanInfo?.TotalAdminFee > 0)
                    {
                        AddText(amount, 3, _cultureProvider.FormatCurrency(line.PaymentPlanInfo.TotalAdminFee.Value), Typography.Body2);
                    }
                    amount.CloseElement();
                }));

            AddColumn<AccountOrderLine>(builder, 3, "align-items-start table-column-w-md", Header("Actions"), line => cell =>
            {
                // The Actions cell is always rendered, but it is empty unless the line qualifies
                // for reservations.
                if (CanShowReservations(guest, line))
                {
                    AddReservationButton(cell, 0, guest, line, "my-1 text-white");
                }
            });
        };

        /// <summary>
        /// Mobile card for a guest line: product and price on one row, optional plan row with fee
        /// badge, quantity caption, then a full-width reservation button.
        /// </summary>
        private RenderFragment GuestLineMobile(AccountOrderGuest guest, AccountOrderLine line) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-1 p-sm-0 d-flex flex-column gap-1");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-baseline mb-1");
            AddText(builder, 4, line.ProductDescription, Typography.Body2);
            AddText(builder, 5, FormatPrice(line.LineTotal), Typography.Body2, "badge bg-light");
            builder.CloseElement();

            if (line.PaymentPlanInfo != null)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "d-flex justify-content-between");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "d-flex align-items-center gap-2");
                AddPaymentPlanIcon(builder, 10);
                AddText(builder, 11, line.PaymentPlanInfo.Description, Typography.Caption);
                builder.CloseElement();
                // Same lifted comparison as the desktop column: a missing fee renders no badge.
                if (line.PaymentPlanInfo.TotalAdminFee > 0)
                {
                    AddText(builder, 12, _cultureProvider.FormatCurrency(line.PaymentPlanInfo.TotalAdminFee.Value), Typography.Caption, "badge");
                }
                builder.CloseElement();
            }

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-flex justify-content-start");
            // disableMargin is false here, so the Text component keeps its default margin under
            // the quantity caption.
            AddText(builder, 15, _localizer["QTY: {0}", line.Quantity].Value, Typography.Caption, "", disableMargin: false);
            builder.CloseElement();

            if (CanShowReservations(guest, line))
            {
                AddReservationButton(builder, 16, guest, line, "my-1 text-white w-100");
            }

            builder.CloseElement();
        };

        /// <summary>
        /// Shared by tickets and extras. A null quantityCellClass or quantityHeaderClass omits the
        /// class entirely, because AddColumn and AddText only set classes that are non-null.
        /// </summary>
        private RenderFragment SimpleLineColumns(string quantityCellClass, string quantityHeaderClass, string amountHeaderKey) => builder =>
        {
            AddColumn<AccountOrderLine>(builder, 0, "table-column-w-lg", Header("Product"), line => cell =>
                AddText(cell, 0, line.ProductDescription));

            // Quantity is passed as an object, so it is rendered through AddContent without
            // explicit formatting.
            AddColumn<AccountOrderLine>(builder, 1, quantityCellClass, Header("Quantity", quantityHeaderClass), line => cell =>
                AddText(cell, 0, line.Quantity));

            AddColumn<AccountOrderLine>(builder, 2, null, Header(amountHeaderKey), line => cell =>
                AddText(cell, 0, FormatPrice(line.LineTotal)));
        };

        /// <summary>
        /// Mobile card used for both tickets and extras: name and quantity badge on one row, price
        /// beneath.
        /// </summary>
        private RenderFragment SimpleLineMobile(AccountOrderLine line) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-1 p-sm-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center mb-1");
            AddText(builder, 4, line.ProductDescription, Typography.Subtitle2, "fw-bold");
            AddText(builder, 5, line.Quantity, Typography.Body1, "badge bg-light evberel-text--primary", disableMargin: false);
            builder.CloseElement();
            AddText(builder, 6, FormatPrice(line.LineTotal), disableMargin: false);
            builder.CloseElement();
        };

        /// <summary>
        /// Only the first and third columns carry content; the others are empty cells that keep the
        /// four-column layout of the guest table.
        /// </summary>
        private RenderFragment SurchargeColumns() => builder =>
        {
            AddColumn<AccountOrderSurchargeInfo>(builder, 0, "table-column-w-lg", EmptyHeader, surcharge => cell =>
                AddText(cell, 0, SurchargeDescription(surcharge)));

            AddColumn(builder, 1, "text-center table-column-w-sm", EmptyHeader, EmptyCell<AccountOrderSurchargeInfo>());

            AddColumn<AccountOrderSurchargeInfo>(builder, 2, "table-column-w-md", EmptyHeader, surcharge => cell =>
                AddText(cell, 0, FormatPrice(surcharge.OverallTotal)));

            AddColumn(builder, 3, "align-items-start table-column-w-md", EmptyHeader, EmptyCell<AccountOrderSurchargeInfo>());
        };

        /// <summary>
        /// Splits the row 8/4 on the grid so the description takes two thirds and the total badge
        /// sits right-aligned in the rest.
        /// </summary>
        private RenderFragment SurchargeMobile(AccountOrderSurchargeInfo surcharge) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-1 p-sm-0 row g-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-8");
            AddText(builder, 4, SurchargeDescription(surcharge), Typography.Body2);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-4 d-flex justify-content-end");
            builder.OpenElement(7, "div");
            AddText(builder, 8, FormatPrice(surcharge.OverallTotal), Typography.Body2, "badge bg-light");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Amount.Value is read unconditionally, so every payment must carry an amount. Created is
        /// optional and renders as an empty string when missing.
        /// </summary>
        private RenderFragment PaymentColumns() => builder =>
        {
            AddColumn<AccountOrderPaymentInfo>(builder, 0, "table-column-w-lg", Header("Type"), payment => cell =>
            {
                AddText(cell, 0, payment.PaymentType);
                // The surcharge note is shown only for payments flagged as including it, and
                // PaymentSurchargeDescription then needs both SurchargeRate and SurchargeAmount
                // set.
                if (payment.IncludesSurcharge)
                {
                    cell.OpenElement(1, "div");
                    cell.AddAttribute(2, "class", "text-muted");
                    AddText(cell, 3, PaymentSurchargeDescription(payment), Typography.Body2);
                    cell.CloseElement();
                }
            });

            AddColumn<AccountOrderPaymentInfo>(builder, 1, "table-column-w-sm", Header("Payment Date"), payment => cell =>
                AddText(cell, 0, payment.Created.HasValue ? DateExtensions.ToShortDateString(payment.Created.Value) : ""));

            AddColumn<AccountOrderPaymentInfo>(builder, 2, "table-column-w-md", Header("Amount"), payment => cell =>
            {
                cell.OpenElement(0, "div");
                AddText(cell, 1, _cultureProvider.FormatCurrency(payment.Amount.Value));
                cell.CloseElement();
            });

            AddColumn<AccountOrderPaymentInfo>(builder, 3, "table-column-w-md", Header("Status"), payment => cell =>
                AddText(cell, 0, PaidStatus(payment)));
        };

        /// <summary>
        /// Mobile layout of a payment: date with paid-status badge, then type with amount, then the
        /// optional surcharge note in caption style.
        /// </summary>
        private RenderFragment PaymentMobile(AccountOrderPaymentInfo payment) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column gap-2");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center");
            AddText(builder, 4, payment.Created.HasValue ? DateExtensions.ToShortDateString(payment.Created.Value) : "", Typography.Body2);
            AddText(builder, 5, PaidStatus(payment), Typography.Body2, "badge bg-light evberel-text--primary");
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex justify-content-between align-items-center");
            AddText(builder, 8, payment.PaymentType, Typography.Body2);
            AddText(builder, 9, _cultureProvider.FormatCurrency(payment.Amount.Value), Typography.Body2);
            builder.CloseElement();

            if (payment.IncludesSurcharge)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "text-muted");
                AddText(builder, 12, PaymentSurchargeDescription(payment), Typography.Caption);
                builder.CloseElement();
            }

            builder.CloseElement();
        };

        /// <summary>
        /// Same widths as the guest table; the fourth column is empty padding so all the order's
        /// tables line up.
        /// </summary>
        private RenderFragment InstallmentColumns() => builder =>
        {
            AddColumn<AccountOrderInstallmentPaymentInfo>(builder, 0, "table-column-w-lg", Header("Product"), installment => cell =>
                AddText(cell, 0, installment.ProductDescription));

            AddColumn<AccountOrderInstallmentPaymentInfo>(builder, 1, "table-column-w-sm", Header("Due Date"), installment => cell =>
                AddText(cell, 0, DateExtensions.ToShortDateString(installment.DueDate)));

            AddColumn<AccountOrderInstallmentPaymentInfo>(builder, 2, "table-column-w-md", Header("Amount"), installment => cell =>
                AddTextFragment(cell, 0, amount =>
                {
                    amount.AddContent(0, installment.IncludesSurcharge ? "*" : "");
                    amount.AddContent(1, _cultureProvider.FormatCurrency(installment.Amount));
                }));

            AddColumn(builder, 3, "table-column-w-md", EmptyHeader, EmptyCell<AccountOrderInstallmentPaymentInfo>());
        };

        /// <summary>
        /// All three conditions must hold. Checking GuestId.HasValue here is what lets
        /// AddReservationButton read GuestId.Value without throwing.
        /// </summary>
        private bool CanShowReservations(AccountOrderGuest guest, AccountOrderLine line)
        {
            return guest.GuestId.HasValue && line.CoreOrderLineInfo != null && line.HasReservations;
        }

        /// <summary>
        /// When pricing is hidden the amount is never read, so a null amount is allowed then.
        /// Otherwise amount.Value throws on null.
        /// </summary>
        private string FormatPrice(decimal? amount)
        {
            return OrderInfo.HidePricing ? _localizer["As per Agent"].Value : _cultureProvider.FormatCurrency(amount.Value);
        }

        private string SurchargeDescription(AccountOrderSurchargeInfo surcharge)
        {
            // Rate must have a value; it is formatted with "0.##" like the payment-plan footnote.
            return _localizer["Total Credit/Debit Card surcharge on order @ {0}%", surcharge.Rate.Value.ToString("0.##")].Value;
        }

        private string PaymentSurchargeDescription(AccountOrderPaymentInfo payment)
        {
            return _localizer["Includes Credit/Debit Card surcharge @ {0}% of {1}", payment.SurchargeRate.Value.ToString("0.##"), _cultureProvider.FormatCurrency(payment.SurchargeAmount.Value)].Value;
        }

        private string PaidStatus(AccountOrderPaymentInfo payment)
        {
            return payment.Paid ? _localizer["Paid"].Value : _localizer["Not Paid"].Value;
        }

        /// <summary>
        /// The key is looked up through the localizer on every render, so headers follow the
        /// current culture.
        /// </summary>
        private RenderFragment Header(string key, string cssClass = null)
        {
            return builder => AddText(builder, 0, _localizer[key].Value, cssClass: cssClass);
        }

        /// <summary>
        /// A fresh typed fragment per call that renders nothing for any item; it fills pad columns.
        /// </summary>
        private static RenderFragment<TItem> EmptyCell<TItem>()
        {
            return item => builder => { };
        }

        /// <summary>
        /// The region lets the button's frames number from zero wherever it is placed.
        /// </summary>
        private void AddReservationButton(RenderTreeBuilder builder, int sequence, AccountOrderGuest guest, AccountOrderLine line, string cssClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Button>(0);
            builder.AddAttribute(1, "Variant", Variant.Secondary);
            builder.AddAttribute(2, "Size", ButtonSize.Small);
            builder.AddAttribute(3, "CssClass", cssClass);
            // The lambda captures this line and guest, so each button raises the callback with its
            // own row's data.
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnReservationClick.InvokeAsync((line.CoreOrderLineInfo, guest.GuestId.Value, line.ProductDescription))));
            // ChildContent is cast to RenderFragment so the component receives a fragment rather
            // than a method group.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, _localizer["Reservations"].Value)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// RowClass and MobileTemplate are added only when supplied, so a null argument leaves the
        /// component's own parameter value untouched instead of overwriting it with null.
        /// </summary>
        private static void AddTable<TItem>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> items, string cssClass, RenderFragment columns, RenderFragment<TItem> mobileTemplate)
        {
            // Inside the region, sequences 0 to 4 are local, so callers may pass any outer
            // sequence without clashing with these frames.
            builder.OpenRegion(sequence);
            builder.OpenComponent<EvberelTable<TItem>>(0);
            builder.AddAttribute(1, "Items", items);
            if (cssClass != null)
            {
                builder.AddAttribute(2, "RowClass", cssClass);
            }
            // The columns fragment only declares EvberelTableColumn children; the table decides
            // how to lay them out.
            builder.AddAttribute(3, "DesktopContent", columns);
            if (mobileTemplate != null)
            {
                builder.AddAttribute(4, "MobileTemplate", mobileTemplate);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one column declaration. CellClass is set only when supplied; the header and cell
        /// template are always passed, even if empty.
        /// </summary>
        private static void AddColumn<TItem>(RenderTreeBuilder builder, int sequence, string cellClass, RenderFragment headerContent, RenderFragment<TItem> cellTemplate)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EvberelTableColumn<TItem>>(0);
            if (cellClass != null)
            {
                builder.AddAttribute(1, "CellClass", cellClass);
            }
            builder.AddAttribute(2, "HeaderContent", headerContent);
            builder.AddAttribute(3, "CellTemplate", cellTemplate);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Both copies of the title stay in the markup; CSS hides the desktop copy below md and the
        /// mobile copy from md upwards.
        /// </summary>
        private static void AddHeading(RenderTreeBuilder builder, int sequence, string title, Typography desktopTypography, Typography mobileTypography)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-none d-md-block");
            AddText(builder, 2, title, desktopTypography, disableMargin: false);
            builder.CloseElement();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-block d-md-none");
            AddText(builder, 5, title, mobileTypography, disableMargin: false);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps the Divider component in a padded div to space payment sections from what comes
        /// before.
        /// </summary>
        private static void AddDivider(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "py-2 mb-4");
            builder.OpenComponent<Divider>(2);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Fixed 16 size and the shared path markup, used in both the desktop and mobile guest-line
        /// views.
        /// </summary>
        private static void AddPaymentPlanIcon(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Icon>(0);
            builder.AddAttribute(1, "Size", 16);
            builder.AddAttribute(2, "Markup", PaymentPlanIconMarkup);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps plain content in a fragment so text and fragment callers share one path; content
        /// is an object, so numbers and strings both work.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, object content, Typography? typography = null, string cssClass = null, bool disableMargin = true)
        {
            AddTextFragment(builder, sequence, text => text.AddContent(0, content), typography, cssClass, disableMargin);
        }

        /// <summary>
        /// Typography and Class are set only when given. DisableMargin is sent only when true, so
        /// passing false leaves the Text component's own default in place.
        /// </summary>
        private static void AddTextFragment(RenderTreeBuilder builder, int sequence, RenderFragment childContent, Typography? typography = null, string cssClass = null, bool disableMargin = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Text>(0);
            if (typography.HasValue)
            {
                builder.AddAttribute(1, "Typography", typography.Value);
            }
            if (cssClass != null)
            {
                builder.AddAttribute(2, "Class", cssClass);
            }
            if (disableMargin)
            {
                builder.AddAttribute(3, "DisableMargin", true);
            }
            builder.AddAttribute(4, "ChildContent", childContent);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
