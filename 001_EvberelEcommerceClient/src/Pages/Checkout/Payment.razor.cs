/*
 * Holds the state of the checkout payment page, which is routed at /checkout/payment, rendered
 * inside CheckoutLayout and tagged with an SEO hint. The fields cover the basket, the bootstrap
 * data, the chosen payment type, promo codes, stored value, Afterpay and the enabled payment
 * provider clients.
 */
#region

using Blazored.SessionStorage;
using Evberel.Components.Client;
using Evberel.Core;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using System.Diagnostics.CodeAnalysis;
using TraderX.Core.AuthenticationModule.Client;
using TraderX.Core.SEOModule.Shared.Helpers;

#endregion

namespace Evberel.Ecommerce.Client.Pages.Checkout;

[SEOHint("Payment")]
[Layout(typeof(CheckoutLayout))]
[Route("/checkout/payment")]
public partial class Payment : ComponentBase
{
    private const string CryptoFailure = "Failed: CRYPTO FAILURE";
    private EditContext? _anonymousGuestOrderDetailsContext;

    /// <summary>
    /// The suppression silences the Blazor analyzer warning raised when this page sets parameters
    /// on the referenced terms component.
    /// </summary>
    [SuppressMessage("Usage", "BL0005:Component parameter should not be set outside of its component.", Justification = "Reviewed")]
    private TermsAndConditions _termsForm = default!;

    /// <summary>
    /// The default! initialiser only quiets the nullable warning, so this field and the ones below
    /// it read as null until they are assigned.
    /// </summary>
    private BillingAddressCard _billingAddressForm = default!;
    private BasketInfo _basketInfo = default!;
    private BootstrapInfo _bootstrap = default!;
    private decimal _outstandingBalance;
    /// <summary>
    /// Credit card is the payment type selected before any other choice is made.
    /// </summary>
    private PaymentType _activePaymentType = PaymentType.CreditCard;
    private bool _enableTermsAndConditions;
    private bool _enableNewsLetterSubscription;
    private bool _enableStoredValuePayment;
    private string? _promoCode;
    /// <summary>
    /// Promo code handling starts in the None mode.
    /// </summary>
    private PromoCodeMode _promoCodeMode = PromoCodeMode.None;
    private decimal _storedValueBalance;
    private bool _displayStoredValueBalance;
    /// <summary>
    /// The null! initialiser declares this non-nullable, but it stays null until it is set.
    /// </summary>
    private StoredValueSettings _storedValueSettings = null!;
    private string? _storedValueName;
    private AfterpayGuestProfile? _afterpaybuyer;
    private SimpleGuestProfile _existingAfterpaybuyer = default!;
    private AfterpayDetailsCaptureForm? _afterpayDetailsForm;
    private AfterpayConfiguration? _afterpayConfiguration;
    private bool _afterpayAvailable;
    private IList<Country>? _countries;
    private bool _multipleCreditCardProvidersEnabled;
    private List<IPaymentProviderClient>? _enabledPaymentProviderClients;

#pragma warning disable CS0414
    private PersistingComponentStateSubscription persistingSubscription;
#pragma warning restore CS0414
    private CheckoutInfo? _checkoutResponse;
    private GuestProfileEditSettings? _guestProfileEditSettings;
    private PaymentPlanSettings? _paymentPlanSettings;
    /// <summary>
    /// This field is nullable, so code reading it must handle the case where no provider client has
    /// been chosen.
    /// </summary>
    private IPaymentProviderClient? _paymentProviderClient;
    private bool _onlineEftposAvailable;
    private bool _saveBillingAddressChanges;
    private bool _showSurchargeInfo;
    private bool _showDueNowSurcharge;
}
