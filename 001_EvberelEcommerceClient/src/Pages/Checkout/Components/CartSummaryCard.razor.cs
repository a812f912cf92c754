/*
 * Renders one guest's card in the checkout cart summary: a title with the guest's label and an
 * optional remove button, and a body listing that guest's lines sorted by earliest date with thin
 * dividers between them. CartSummaryLine draws each line in compact mode. The card passes every
 * line-level action (removing a line, removing a payment plan, editing a fixed start date, editing
 * a rental package) straight through to the parent's callbacks, so the parent owns all basket
 * changes. GuestInfo must be set before rendering, since both fragments read it without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class CartSummaryCard : ComponentBase
    {
        private const string GuestIconMarkup = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>";

        private const string CloseIconMarkup = "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>";

        [Parameter]
        public BasketGuestInfo GuestInfo { get; set; }
        [Parameter]
        public EventCallback<BasketLineInfo> RemoveLineCallback { get; set; }
        [Parameter]
        public EventCallback<Guid> RemoveGuestCallback { get; set; }
        [Parameter]
        public EventCallback<string> OnRemovePaymentPlanCallback { get; set; }
        [Parameter]
        public EventCallback<BasketLineInfo> OnEditFixedStartDate { get; set; }
        /// <summary>
        /// Carries the update request together with answers keyed by int, passed through unchanged
        /// from CartSummaryLine to the parent.
        /// </summary>
        [Parameter]
        public EventCallback<(UpdateRentalPackageRequest rentalPackage, Dictionary<int, string> answers)> OnEditRentalPackage { get; set; }
        [Parameter]
        public bool IsLoading { get; set; }
        /// <summary>
        /// Handed unchanged to every line; this card does not read it itself.
        /// </summary>
        [Parameter]
        public bool AddonProductRequiresSameFixedStartDateAsParentProduct { get; set; }

        /// <summary>
        /// The Card's title and content are given as RenderFragment delegates, each run with its
        /// own builder, so sequence numbers only need to stay stable within each fragment. The
        /// numbering continues around the Card's own attributes: 3–14 in the title, 16–28 in the
        /// content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Card>(0);
            builder.AddAttribute(1, "PaddingDisabled", true);
            builder.AddAttribute(2, "CardTitle", (RenderFragment)RenderCardTitle);
            builder.AddAttribute(15, "CardContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
        }

        private void RenderCardTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex justify-content-between");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex gap-2 align-items-center");
            builder.OpenComponent<Icon>(7);
            builder.AddAttribute(8, "Markup", GuestIconMarkup);
            builder.CloseComponent();
            builder.AddContent(9, " ");
            // Authenticated users get " (Me)" appended; for example, the label "Guest 1" becomes
            // "Guest 1 (Me)".
            builder.AddContent(10, GuestInfo.IsAuthenticatedUser ? GuestInfo.Label + " (Me)" : GuestInfo.Label);
            builder.CloseElement();

            // The remove button is drawn only when the parent bound a handler, so leaving the
            // parameter unset hides guest removal entirely.
            if (RemoveGuestCallback.HasDelegate)
            {
                builder.OpenComponent<IconButton>(11);
                builder.AddAttribute(12, "Size", 16);
                builder.AddAttribute(13, "Markup", CloseIconMarkup);
                // The lambda reads GuestInfo.Reference when clicked, not when rendered, so it
                // sends the guest of the current parameter value.
                builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveGuestCallback.InvokeAsync(GuestInfo.Reference)));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "p-3 d-flex flex-column gap-2");

            // Lines are displayed in the order returned by BasketExtensions.OrderByEarliestDate,
            // not in the order of GuestInfo.Lines.
            var orderedLines = BasketExtensions.OrderByEarliestDate<GuestRequiredProductLineInfo>(GuestInfo.Lines);
            foreach (var line in orderedLines)
            {
                builder.OpenComponent<CartSummaryLine>(18);
                builder.AddAttribute(19, "Line", line);
                // Each parent callback is wrapped for the child, so CartSummaryLine's events reach
                // the parent's handlers without any handling in this card.
                builder.AddAttribute(20, "RemoveLineCallback", EventCallback.Factory.Create<BasketLineInfo>(this, RemoveLineCallback));
                builder.AddAttribute(21, "OnRemovePaymentPlanCallback", EventCallback.Factory.Create<string>(this, OnRemovePaymentPlanCallback));
                builder.AddAttribute(22, "OnEditFixedStartDateCallback", EventCallback.Factory.Create<BasketLineInfo>(this, OnEditFixedStartDate));
                builder.AddAttribute(23, "OnEditRentalPackageCallback", EventCallback.Factory.Create<(UpdateRentalPackageRequest rentalPackage, Dictionary<int, string> answers)>(this, OnEditRentalPackage));
                builder.AddAttribute(24, "IsCompact", true);
                builder.AddAttribute(25, "AddonProductRequiresSameFixedStartDateAsParentProduct", AddonProductRequiresSameFixedStartDateAsParentProduct);
                builder.CloseComponent();

                // A divider follows every line except the one that is the same object as the last
                // ordered line, so three lines get two dividers and a single line gets none;
                // Last() is called again on each pass.
                if (!ReferenceEquals(line, orderedLines.Last()))
                {
                    builder.OpenComponent<Divider>(26);
                    builder.AddAttribute(27, "Thin", true);
                    builder.AddAttribute(28, "Subtle", true);
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();
        }
    }
}
