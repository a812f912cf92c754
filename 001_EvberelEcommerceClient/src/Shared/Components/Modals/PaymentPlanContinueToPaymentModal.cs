/*
 * Renders the prompt shown before continuing to payment for a payment plan. It has a title, one of
 * two localized notices about capturing card details, and two action buttons. HasBalanceDue picks
 * the notice: true says the card will be captured via a token for future instalments, and false
 * adds that nothing is due now but the card is still needed. The action button closes the cascaded
 * ModalInstance with true and the other button calls its Cancel, so the result is handled by
 * whatever opened the modal.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    /// <summary>
    /// Unlike the other modals here, this one derives from ComponentBase and works with a cascaded
    /// ModalInstance instead of ModalOptions.
    /// </summary>
    public class PaymentPlanContinueToPaymentModal : ComponentBase
    {
        [CascadingParameter]
        public ModalInstance Instance { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public string ActionText { get; set; }

        [Parameter]
        public string CancelText { get; set; }

        [Parameter]
        public bool HasBalanceDue { get; set; }

        [Inject]
        private IStringLocalizer<PaymentPlanContinueToPaymentModal> _localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100 d-flex justify-content-center");
            // The title uses Body2 typography, while the notices below leave Text at its default.
            builder.OpenComponent<Text>(2);
            builder.AddAttribute(3, "Typography", Typography.Body2);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, Title)));
            builder.CloseComponent();
            builder.CloseElement();

            // The two branches use different sequence numbers, 6 and 9, so when HasBalanceDue
            // changes the notice is replaced rather than patched.
            if (HasBalanceDue)
            {
                builder.OpenComponent<Text>(6);
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(8, _localizer["Your Credit/Debit Card details will be securely captured via a token to be used for payment of your future payment plan installments."].Value)));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Text>(9);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(11, _localizer["Please note that although there is no amount due now we do need to securely capture your Credit/Debit Card details via a token to be used for payment of your future payment plan installments."].Value)));
                builder.CloseComponent();
            }

            builder.OpenComponent<ModalActions>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(14);
                // The button passes true as the close result and keeps no processing state, so it
                // can be clicked again until the modal actually closes.
                actions.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Instance.Close(true)));
                actions.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, ActionText)));
                actions.CloseComponent();
                actions.AddMarkupContent(18, "\r\n    ");
                // The outlined variant marks Cancel as the secondary choice; ActionText and
                // CancelText have no fallback, so empty parameters give blank buttons.
                actions.OpenComponent<Button>(19);
                actions.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
                actions.AddAttribute(21, "Variant", Variant.Outlined);
                actions.AddAttribute(22, "ChildContent", (RenderFragment)(content => content.AddContent(23, CancelText)));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
