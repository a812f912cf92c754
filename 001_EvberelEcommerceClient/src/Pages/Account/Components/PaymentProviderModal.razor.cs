/*
 * Code-behind for a modal that lets the user pick a payment type: PaymentTypeSelected stores the
 * choice, Select closes the modal and returns that choice, and Cancel closes it with no result.
 */
using System.Collections.Generic;
using Evberel.Components.Client;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.PaymentProviders;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Account.Components
{
    public partial class PaymentProviderModal
    {
        /// <summary>
        /// Stays at the enum's default until PaymentTypeSelected runs, so calling Select before any
        /// choice returns that default.
        /// </summary>
        private PaymentType _selectedPaymentType;

        [CascadingParameter]
        public ModalInstance ModalInstance { get; set; }

        [Parameter]
        public List<IPaymentProviderClient> EnabledPaymentProviders { get; set; }

        [Inject]
        private IStringLocalizer<PaymentProviderModal> _localizer { get; set; }

        private void PaymentTypeSelected(PaymentType selectedPaymentType)
        {
            _selectedPaymentType = selectedPaymentType;
        }

        private void Select()
        {
            ModalInstance.Close(_selectedPaymentType);
        }

        private void Cancel()
        {
            ModalInstance.Cancel();
        }
    }
}
