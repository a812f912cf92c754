/*
 * Renders an order's payment-plan installments for each guest, in two layouts that Bootstrap
 * display classes switch between: an OrderTable whose columns come from RenderInstallmentColumns,
 * and a stacked card list grouped by product that shows only below the md breakpoint.
 * BuildRenderTree decides whether anything renders at all. It then adds a divider, an optional
 * heading and one block per guest that has installments, and ends with a surcharge note when a
 * positive surcharge total exists. Both layouts format money through FormatAmount, which marks
 * surcharged amounts with an asterisk that points to the note built by GetSurchargeNote. The
 * injected culture provider formats currency, and the localizer supplies the visible labels.
 */
#pragma warning disable 1591

namespace Evberel.Ecommerce.Client.Shared
{
    using Evberel.Components.Client;
    using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using System.Linq;
    using TraderX.Core.Essentials.Shared.Services;

    /// <summary>
    /// Builds its render tree by hand with fixed sequence numbers. Each number identifies one
    /// source position, so the diff can match frames between renders. Numbers inside a loop repeat
    /// on every iteration, and each helper uses its own block of numbers.
    /// </summary>
    public class OrderPaymentPlans : ComponentBase
    {
        /// <summary>
        /// Raw SVG path markup handed to the Icon component for the guest row. It is emitted as
        /// markup, not text.
        /// </summary>
        private const string GuestIconMarkup = "<path fill=\"currentColor\" d=\"M12.5 12a4.25 4.25 0 1 0 0-8.5 4.25 4.25 0 0 0 0 8.5Zm-7 8.5a7 7 0 1 1 14 0h-14Z\"/>";
        /// <summary>
        /// Added to every element of a paid installment in both the table and the card layouts.
        /// </summary>
        private const string DisabledTextClass = "evberel-text--disabled";

        [Inject] private ICultureProvider _cultureProvider { get; set; }
        [Inject] private IStringLocalizer<OrderPaymentPlans> _localizer { get; set; }

        /// <summary>
        /// EditorRequired only raises a design-time warning, so Order can still be null here.
        /// BuildRenderTree handles that case without rendering anything.
        /// </summary>
        [Parameter, EditorRequired] public OrderInfo Order { get; set; }
        [Parameter] public bool HideHeading { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The null-conditional chain is true only when Order and Guests are non-null and
            // Guests has at least one entry. A null order, null guests or an empty guest list all
            // return here before the wrapper div opens, so the component emits no markup.
            if (Order?.Guests?.Any() != true || !Order.HasPaymentPlans)
            {
                return;
            }

            builder.OpenElement(0, "div");

            // This divider wrapper is visible only on small screens, where it separates the
            // section from content above.
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "d-block d-md-none mb-4");
            builder.OpenComponent<Divider>(3);
            builder.CloseComponent();
            builder.CloseElement();

            // Lets a parent that supplies its own title suppress the localized "Payment Plans"
            // heading.
            if (!HideHeading)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "d-flex align-items-center mb-2");
                builder.OpenComponent<Text>(6);
                builder.AddAttribute(7, "Class", "ms-1");
                builder.AddAttribute(8, "Typography", Typography.H5);
                builder.AddAttribute(9, "DisableMargin", true);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, _localizer["Payment Plans"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            foreach (var guest in Order.Guests)
            {
                // Guests with no installments are skipped, so they get neither a label row nor an
                // empty table.
                if (guest.Installments.Any())
                {
                    RenderGuestInstallments(builder, guest);
                }
            }

            // PaymentPlanSurchargeTotal is read through .Value later. A null total fails this
            // lifted comparison, as does zero, so GetSurchargeNote only runs when a real positive
            // total exists.
            if (Order.PaymentPlanSurchargeTotal > 0)
            {
                RenderSurchargeNote(builder);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Emits one guest's block: an icon-and-label row, then the table, then the small-screen
        /// card. The table and the card repeat the same installments so that each screen size has a
        /// layout.
        /// </summary>
        private void RenderGuestInstallments(RenderTreeBuilder builder, OrderGuestInfo guest)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex gap-1 align-items-center");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "mb-1");
            builder.OpenComponent<Icon>(16);
            builder.AddAttribute(17, "Size", 18);
            builder.AddAttribute(18, "Markup", GuestIconMarkup);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n                ");
            builder.OpenComponent<Text>(20);
            builder.AddAttribute(21, "Typography", Typography.H6);
            builder.AddAttribute(22, "DisableMargin", true);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, guest.Label)));
            builder.CloseComponent();
            builder.CloseElement();

            // The table gets the guest's installments as rows. RenderInstallmentColumns is
            // converted from a method group to a RenderFragment that declares the columns.
            builder.OpenComponent<OrderTable<OrderInstallmentInfo>>(25);
            builder.AddAttribute(26, "Items", guest.Installments);
            builder.AddAttribute(27, "DesktopContent", (RenderFragment)RenderInstallmentColumns);
            builder.CloseComponent();

            // Sequence numbers continue at 80 because 28 to 79 belong to RenderInstallmentColumns,
            // and they must not collide within this component's source.
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "d-flex d-md-none flex-column gap-2 card p-2 mb-3");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "card__content");
            // GroupBy keeps keys in order of first appearance and keeps the original order inside
            // each group. For example, A(Jan), B(Jan), A(Feb) yields group A with Jan then Feb,
            // followed by group B with Jan. Each group prints its product description once as a
            // heading.
            foreach (var installmentGroup in guest.Installments.GroupBy(i => i.ProductDescription))
            {
                builder.OpenElement(84, "div");
                builder.AddAttribute(85, "class", "overflow-hidden text-overflow-ellipsis evberel");
                builder.OpenComponent<Text>(86);
                builder.AddAttribute(87, "DisableMargin", true);
                builder.AddAttribute(88, "Class", "text-nowrap");
                builder.AddAttribute(89, "Typography", Typography.Body2);
                builder.AddAttribute(90, "ChildContent", (RenderFragment)(content => content.AddContent(91, installmentGroup.Key)));
                builder.CloseComponent();
                builder.CloseElement();

                foreach (var installment in installmentGroup)
                {
                    builder.OpenElement(92, "div");
                    // Paid rows get the disabled text class. Unpaid rows just keep a trailing
                    // space in the class string.
                    builder.AddAttribute(93, "class", "d-flex justify-content-between w-100 " + (installment.Paid ? DisabledTextClass : ""));
                    builder.OpenComponent<Text>(94);
                    builder.AddAttribute(95, "DisableMargin", true);
                    builder.AddAttribute(96, "Class", "text-nowrap");
                    builder.AddAttribute(97, "Typography", Typography.Body2);
                    builder.AddAttribute(98, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(99, installment.InstallmentDate.ToShortDateString());
                        content.AddContent(100, " ");
                        content.AddContent(101, installment.Paid ? " (Paid)" : "");
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(102, "\r\n                                ");
                    builder.OpenComponent<Text>(103);
                    builder.AddAttribute(104, "DisableMargin", true);
                    builder.AddAttribute(105, "Typography", Typography.Body2);
                    // Uses the same FormatAmount as the table's Amount column, so both layouts
                    // show identical amounts and asterisks.
                    builder.AddAttribute(106, "ChildContent", (RenderFragment)(content => content.AddContent(107, FormatAmount(installment))));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Declares four columns in order: Product, an empty narrow spacer, Due Date and Amount.
        /// Each CellContent is a RenderFragment of the row item, and the table supplies the row as
        /// context. Every cell wraps its text in a span that takes the disabled class when the
        /// installment is paid.
        /// </summary>
        private void RenderInstallmentColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<OrderTableColumn<OrderInstallmentInfo>>(28);
            builder.AddAttribute(29, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<Text>(30);
                header.AddAttribute(31, "DisableMargin", true);
                header.AddAttribute(32, "ChildContent", (RenderFragment)(content => content.AddContent(33, _localizer["Product"].Value)));
                header.CloseComponent();
            }));
            builder.AddAttribute(34, "CellContent", (RenderFragment<OrderInstallmentInfo>)(context => cell =>
            {
                cell.OpenElement(35, "span");
                cell.AddAttribute(36, "class", context.Paid ? DisabledTextClass : "");
                cell.OpenComponent<Text>(37);
                cell.AddAttribute(38, "DisableMargin", true);
                cell.AddAttribute(39, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(40, context.ProductDescription);
                    content.AddContent(41, " ");
                    // The localized paid marker follows the product description, so a paid row
                    // reads as the product plus a paid note.
                    content.AddContent(42, context.Paid ? _localizer[" (Paid)"].Value : "");
                }));
                cell.CloseComponent();
                cell.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\r\n                    ");

            builder.OpenComponent<OrderTableColumn<OrderInstallmentInfo>>(44);
            builder.AddAttribute(45, "CellClass", "table-column-w-sm");
            // Spacer column with empty header and empty cells. Only its narrow width class gives
            // it a visible effect.
            builder.AddAttribute(46, "HeaderContent", (RenderFragment)(header => { }));
            builder.AddAttribute(47, "CellContent", (RenderFragment<OrderInstallmentInfo>)(context => cell => { }));
            builder.CloseComponent();
            builder.AddMarkupContent(48, "\r\n                    ");

            builder.OpenComponent<OrderTableColumn<OrderInstallmentInfo>>(49);
            builder.AddAttribute(50, "CellClass", "table-column-w-md");
            builder.AddAttribute(51, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<Text>(52);
                header.AddAttribute(53, "DisableMargin", true);
                header.AddAttribute(54, "ChildContent", (RenderFragment)(content => content.AddContent(55, _localizer["Due Date"].Value)));
                header.CloseComponent();
            }));
            builder.AddAttribute(56, "CellContent", (RenderFragment<OrderInstallmentInfo>)(context => cell =>
            {
                cell.OpenElement(57, "span");
                cell.AddAttribute(58, "class", context.Paid ? DisabledTextClass : "");
                cell.OpenComponent<Text>(59);
                cell.AddAttribute(60, "DisableMargin", true);
                // The due date uses ToShortDateString, which follows the current thread culture
                // rather than the injected culture provider.
                cell.AddAttribute(61, "ChildContent", (RenderFragment)(content => content.AddContent(62, context.InstallmentDate.ToShortDateString())));
                cell.CloseComponent();
                cell.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(63, "\r\n                    ");

            builder.OpenComponent<OrderTableColumn<OrderInstallmentInfo>>(64);
            builder.AddAttribute(65, "CellClass", "table-column-w-sm");
            builder.AddAttribute(66, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<Text>(67);
                header.AddAttribute(68, "Class", "text-end");
                header.AddAttribute(69, "DisableMargin", true);
                header.AddAttribute(70, "ChildContent", (RenderFragment)(content => content.AddContent(71, _localizer["Amount"].Value)));
                header.CloseComponent();
            }));
            // Amount cells are right-aligned to match their header and show a leading asterisk
            // when a surcharge applies.
            builder.AddAttribute(72, "CellContent", (RenderFragment<OrderInstallmentInfo>)(context => cell =>
            {
                cell.OpenElement(73, "span");
                cell.AddAttribute(74, "class", context.Paid ? DisabledTextClass : "");
                cell.OpenComponent<Text>(75);
                cell.AddAttribute(76, "Class", "text-end");
                cell.AddAttribute(77, "DisableMargin", true);
                cell.AddAttribute(78, "ChildContent", (RenderFragment)(content => content.AddContent(79, FormatAmount(context))));
                cell.CloseComponent();
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the same note twice and shows only one at a time: Body2 text from the md
        /// breakpoint up, Caption text below it. GetSurchargeNote runs for each copy.
        /// </summary>
        private void RenderSurchargeNote(RenderTreeBuilder builder)
        {
            builder.OpenElement(108, "div");
            builder.AddAttribute(109, "class", "text-muted ms-2 mt-2");

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "d-none d-md-block");
            builder.OpenComponent<Text>(112);
            builder.AddAttribute(113, "DisableMargin", true);
            builder.AddAttribute(114, "Typography", Typography.Body2);
            builder.AddAttribute(115, "ChildContent", (RenderFragment)(content => content.AddContent(116, GetSurchargeNote())));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(117, "\r\n                ");

            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "d-block d-md-none");
            builder.OpenComponent<Text>(120);
            builder.AddAttribute(121, "DisableMargin", true);
            builder.AddAttribute(122, "Typography", Typography.Caption);
            builder.AddAttribute(123, "ChildContent", (RenderFragment)(content => content.AddContent(124, GetSurchargeNote())));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private string GetSurchargeNote()
        {
            // The localizer fills {0} with the surcharge rate and {1} with the currency-formatted
            // total. With a rate of 3 and a total of 12.5, the text ends "@ 3% totaling " followed
            // by the culture provider's rendering of 12.5. The leading asterisk ties the note to
            // the asterisked amounts.
            return _localizer["*Credit/Debit Card surcharge included on Installment Payments @ {0}% totaling {1}.",
                Order.SurchargeRate, _cultureProvider.FormatCurrency(Order.PaymentPlanSurchargeTotal.Value)].Value;
        }

        /// <summary>
        /// When HasSurcharge is true, this shows AmountWithSurcharge prefixed with "*". Otherwise
        /// it shows the plain Amount. For example, an installment of 100 that carries a surcharge
        /// and has AmountWithSurcharge 103 displays "*" plus the formatted 103, while one without a
        /// surcharge displays the formatted 100.
        /// </summary>
        private string FormatAmount(OrderInstallmentInfo installment)
        {
            return installment.HasSurcharge
                ? "*" + _cultureProvider.FormatCurrency(installment.AmountWithSurcharge)
                : _cultureProvider.FormatCurrency(installment.Amount);
        }
    }
}
