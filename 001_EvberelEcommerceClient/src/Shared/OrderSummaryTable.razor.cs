/*
 * Renders an order's price breakdown twice: as a right-aligned table shown from the md breakpoint
 * up, and as a stacked card shown below it. Bootstrap display classes decide which one is visible.
 * Each label comes from the localizer, and each amount is formatted as currency by the culture
 * provider. Both builders read the same Order and the computed savings and included-tax texts, but
 * each checks amounts on its own, so a line can appear in one view and not the other. Small static
 * helpers wrap every row or line in its own render region.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Order;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Shared
{
    public class OrderSummaryTable : ComponentBase
    {
        #region Parameters

        [Parameter, EditorRequired]
        public OrderInfo Order { get; set; }

        #endregion

        #region Protected methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no order nothing renders at all. Every builder below reads Order without null
            // checks, so this guard must stay first.
            if (Order == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-2");
            // AddAttribute with only a name adds a valueless boolean attribute, and this same
            // attribute is put on every element the component renders.
            builder.AddAttribute(2, ScopeAttribute);

            // Each view sits in its own region, so both builders can number their frames from zero
            // without clashing with each other or with this outer element.
            builder.OpenRegion(3);
            BuildDesktopSummary(builder);
            builder.CloseRegion();

            builder.OpenRegion(4);
            BuildMobileSummary(builder);
            builder.CloseRegion();

            builder.CloseElement();
        }

        #endregion

        #region Private methods

        private void BuildDesktopSummary(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-none d-md-flex justify-content-end");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex order-summary__container");
            builder.AddAttribute(5, "style", "background-color: unset !important");
            builder.AddAttribute(6, ScopeAttribute);
            builder.OpenElement(7, "table");
            builder.AddAttribute(8, "class", "table order-table table-borderless");
            builder.AddAttribute(9, ScopeAttribute);
            builder.OpenElement(10, "tbody");
            builder.AddAttribute(11, ScopeAttribute);

            // Rows appear only for strictly positive amounts. A zero subtotal hides both the row
            // and the savings text that is passed into it.
            if (Order.Subtotal > 0)
            {
                builder.OpenComponent<OrderSummaryRow>(12);
                builder.AddAttribute(13, "Description", (string)_localizer["Subtotal"]);
                builder.AddAttribute(14, "Amount", _cultureProvider.FormatCurrency(Order.Subtotal));
                builder.AddAttribute(15, "SavingsText", _savingsText);
                builder.CloseComponent();
            }

            // Every added tax reuses sequence 16. This works because AddSummaryRow wraps each row
            // in a region, so two added taxes give two rows in list order.
            if (Order.AddedTaxInfos != null && Order.AddedTaxInfos.Any())
            {
                foreach (var addedTax in Order.AddedTaxInfos)
                {
                    AddSummaryRow(builder, 16, _localizer["{0}", addedTax.DisplayName], _cultureProvider.FormatCurrency(addedTax.Amount));
                }
            }

            // The table shows the surcharge only when both the amount and the rate are positive,
            // while the card view needs only a positive amount.
            if (Order.SurchargeAmount > 0 && Order.SurchargeRate > 0)
            {
                AddSummaryRow(builder, 17, _localizer["Credit/Debit Card surcharge @ {0}%", Order.SurchargeRate], _cultureProvider.FormatCurrency(Order.SurchargeAmount));
            }

            if (Order.TotalAmount > 0)
            {
                builder.OpenComponent<OrderSummaryRow>(18);
                builder.AddAttribute(19, "Description", (string)_localizer["Order Total"]);
                builder.AddAttribute(20, "Amount", _cultureProvider.FormatCurrency(Order.TotalAmount));
                // The whole included-tax list goes to the total row. Entries for taxes with
                // non-positive amounts are empty strings, but they are still present.
                builder.AddAttribute(21, "TaxTexts", _includedTaxTexts);
                builder.CloseComponent();
            }

            // TotalPaid and TotalDue are nullable. A null value makes the lifted comparison false,
            // so .Value is read only when a value exists.
            if (Order.TotalPaid > 0)
            {
                AddSummaryRow(builder, 22, _localizer["Total Paid"], _cultureProvider.FormatCurrency(Order.TotalPaid.Value));
            }

            if (Order.TotalDue > 0)
            {
                AddSummaryRow(builder, 23, _localizer["Total Due"], _cultureProvider.FormatCurrency(Order.TotalDue.Value));
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildMobileSummary(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-md-none");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenComponent<Divider>(3);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card p-1 p-sm-2 mt-3");
            builder.AddAttribute(6, ScopeAttribute);
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card__content");
            builder.AddAttribute(9, ScopeAttribute);

            // In the card, the savings note and the added-tax lines sit inside the subtotal block.
            // So with Subtotal 0 and one added tax, the table shows the tax row but this view
            // shows neither.
            if (Order.Subtotal > 0)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "d-flex flex-column mb-1");
                builder.AddAttribute(12, ScopeAttribute);

                AddAmountLine(builder, 13, CenteredLineClass, _localizer["Subtotal"], _cultureProvider.FormatCurrency(Order.Subtotal));

                if (Order.TotalSavings > 0)
                {
                    AddNote(builder, 14, _savingsText, "evberel-text--success");
                }

                if (Order.AddedTaxInfos != null && Order.AddedTaxInfos.Any())
                {
                    foreach (var addedTax in Order.AddedTaxInfos)
                    {
                        AddAmountLine(builder, 15, CenteredLineClass, _localizer["{0}", addedTax.DisplayName], _cultureProvider.FormatCurrency(addedTax.Amount));
                    }
                }

                builder.CloseElement();
            }

            if (Order.SurchargeAmount > 0)
            {
                AddAmountLine(builder, 16, "d-flex align-items-baseline justify-content-between", _localizer["Credit/Debit Card surcharge @ {0}%", Order.SurchargeRate], _cultureProvider.FormatCurrency(Order.SurchargeAmount));
            }

            if (Order.TotalAmount > 0)
            {
                AddAmountLine(builder, 17, CenteredLineClass, _localizer["Order Total"], _cultureProvider.FormatCurrency(Order.TotalAmount));

                // The property rebuilds the list on every read, so it is read once here. Each
                // entry, including the empty ones for zero amounts, becomes its own note.
                var includedTaxTexts = _includedTaxTexts;
                if (includedTaxTexts != null && includedTaxTexts.Any())
                {
                    foreach (var includedTaxText in includedTaxTexts)
                    {
                        AddNote(builder, 18, includedTaxText, null);
                    }
                }
            }

            if (Order.TotalPaid > 0)
            {
                AddAmountLine(builder, 19, CenteredLineClass, _localizer["Total Paid"], _cultureProvider.FormatCurrency(Order.TotalPaid.Value));
            }

            if (Order.TotalDue > 0)
            {
                AddAmountLine(builder, 20, CenteredLineClass, _localizer["Total Due"], _cultureProvider.FormatCurrency(Order.TotalDue.Value));
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds a table row that has only a description and an amount. The caller's sequence
        /// opens a region, so the row's own frames restart at 0.
        /// </summary>
        private static void AddSummaryRow(RenderTreeBuilder builder, int sequence, string description, string amount)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<OrderSummaryRow>(0);
            builder.AddAttribute(1, "Description", description);
            builder.AddAttribute(2, "Amount", amount);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one card line with the label first and the amount, styled as a badge, second,
        /// spaced apart by the flex class passed in.
        /// </summary>
        private static void AddAmountLine(RenderTreeBuilder builder, int sequence, string cssClass, string label, string amount)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, ScopeAttribute);
            AddText(builder, 3, label, Typography.Body1, null);
            AddText(builder, 4, amount, Typography.Body1, "badge");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a single line in the smaller typography, used for the savings note and
        /// included-tax notes. A null class leaves the Text component's default styling.
        /// </summary>
        private static void AddNote(RenderTreeBuilder builder, int sequence, string text, string cssClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            AddText(builder, 3, text, Typography.Body2, cssClass);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Margins are always disabled. Class is set only when one is given, and the content
        /// reaches the Text component as ChildContent through a closure.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, string content, Typography typography, string cssClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Text>(0);
            builder.AddAttribute(1, "DisableMargin", true);
            if (cssClass != null)
            {
                builder.AddAttribute(2, "Class", cssClass);
            }
            builder.AddAttribute(3, "Typography", typography);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(0, content)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

        #region Private members

        private const string ScopeAttribute = "b-uyb21stm8v";
        /// <summary>
        /// Most card lines use this layout; the surcharge line uses baseline alignment instead.
        /// </summary>
        private const string CenteredLineClass = "d-flex align-items-center justify-content-between";

        /// <summary>
        /// This is empty when there are no savings. The table's subtotal row receives this string
        /// either way, while the card view checks TotalSavings itself before adding the note.
        /// </summary>
        private string _savingsText => Order.TotalSavings > 0
            ? _localizer["Includes Savings of {0}", _cultureProvider.FormatCurrency(Order.TotalSavings)]
            : "";

        private string _gstText => Order.Tax > 0
            ? _localizer["Includes GST of {0}", _cultureProvider.FormatCurrency(Order.Tax)]
            : "";

        /// <summary>
        /// Recomputed on every read, this gives one string per included tax, in order, with an
        /// empty string for any tax whose amount is zero or less. For example, taxes of 5 and 0
        /// give a formatted note followed by an empty string.
        /// </summary>
        private List<string> _includedTaxTexts => Order.IncludedTaxInfos.Select(t =>
            t.Amount > 0
            ? _localizer["Includes {0} of {1}", t.DisplayName, _cultureProvider.FormatCurrency(t.Amount)]
            : "").ToList();

        [Inject] private ICultureProvider _cultureProvider { get; set; }
        [Inject] private IStringLocalizer<OrderSummaryTable> _localizer { get; set; }
        #endregion
    }
}
