/*
 * Loads what one account payment flow needs and then hands the payment to a provider.
 * OnParametersSetAsync picks the flow from the Flow route value: a stored value top-up fills
 * _topUpFor and _balance, and a card change fills _installments and _cardChangeProviders. A Flow
 * matching neither leaves those fields as they were. TopUp and ChangeCard run after that load and
 * read what it stored: the guest id comes from _topUpFor and the instalment ids from
 * _installments. Failures go into _errors, keyed by payment type, and _errors is cleared before
 * each attempt.
 */
using Blazored.SessionStorage;
using Evberel.Components.Client;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Pages.Account.Payment;

/// <summary>
/// Review and pay for an account-side payment (PageRoutes.AccountPayment): a stored value top-up
/// for the user or the friend kept under the session key "storedvalue", or a new card for the
/// instalments kept under "cardchange". The provider's answer leads on to AccountConfirmation.
/// </summary>
[Authorize]
[Layout(typeof(AccountLayout))]
[Route("/account/review/{Flow}")]
public partial class AccountPayment
{
    [Inject] private ISessionStorageService _sessionStorage { get; set; }
    [Inject] private StoredValueService _storedValueService { get; set; }
    [Inject] private UserService _userService { get; set; }
    [Inject] private BootstrapService _bootstrapService { get; set; }
    [Inject] private PaymentProviderClientFactory _paymentProviderClientFactory { get; set; }
    [Inject] private ICultureProvider _cultureProvider { get; set; }
    [Inject] private IGuestStoredValueApi _guestStoredValueApi { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<AccountPayment> _localizer { get; set; }

    [Parameter] public string Flow { get; set; }

    /// <summary>
    /// Starts true so the page shows its loading state until the first OnParametersSetAsync
    /// completes.
    /// </summary>
    private bool _loading = true;
    private SimpleGuestProfile _topUpFor;
    private bool _isAssociate;
    private decimal _balance;
    private string _storedValueName;
    /// <summary>
    /// Both lists start empty so the markup can enumerate them before loading and in the flow that
    /// does not fill them.
    /// </summary>
    private List<GuestPaymentPlanInfo> _installments = new();
    private List<IPaymentProviderClient> _cardChangeProviders = new();
    /// <summary>
    /// The providers' messages, shown by PaymentProviderSelection under the provider they are for.
    /// </summary>
    private Dictionary<PaymentType, string> _errors = new();

    protected override async Task OnParametersSetAsync()
    {
        // Set again on every parameter change, because the same component instance can receive a
        // new Flow.
        _loading = true;
        var bootstrap = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        // Falls back to the localized "Stored Value" when the bootstrap info, its stored value
        // settings or the alias is null.
        _storedValueName = bootstrap?.StoredValueSettings?.StoredValueAlias ?? _localizer["Stored Value"];

        if (Flow == AccountPaymentFlow.StoredValue)
        {
            // A friend's top-up keeps the friend's profile in the session; without one it is the user's own.
            _topUpFor = await _sessionStorage.GetItemAsync<SimpleGuestProfile>("storedvalue");
            _isAssociate = _topUpFor != null;
            if (_isAssociate)
            {
                // A friend profile without a CoreGuestId asks for the balance of guest 0.
                _balance = await _storedValueService.GetStoredValueBalanceOfAssociate(_topUpFor.CoreGuestId ?? 0);
            }
            else
            {
                // Without a friend in session, the signed-in user's own profile becomes _topUpFor,
                // so TopUp always has a profile to read the guest id from.
                _topUpFor = await _userService.UserProfile.LazyGet();
                _balance = await _guestStoredValueApi.GetStoredValueBalance();
            }
        }
        else if (Flow == AccountPaymentFlow.CardChange)
        {
            // A missing session entry gives an empty list, so Authorize is then called with no
            // instalment ids.
            _installments = await _sessionStorage.GetItemAsync<List<GuestPaymentPlanInfo>>("cardchange") ?? new();
            _cardChangeProviders = _paymentProviderClientFactory.EnabledPaymentProviders(true, false, true);
        }
        _loading = false;
    }

    private async Task TopUp((decimal topUpAmount, PaymentType paymentType) funds)
    {
        // Only the latest attempt's message is shown, because earlier messages for any provider
        // are dropped first.
        _errors.Clear();
        var result = await _storedValueService.TopUpAccount(new TopUpRequest
        {
            TopUpAmount = funds.topUpAmount,
            GuestId = _topUpFor?.CoreGuestId ?? 0,
            PaymentType = funds.paymentType,
            Location = _isAssociate ? StoredValueTopUpLocation.Friends.ToString() : StoredValueTopUpLocation.AccountPayment.ToString()
        });
        // A failed top-up stores its message under the chosen payment type, with a localized
        // fallback when the result carries no error text.
        if (!result.Success)
            _errors[funds.paymentType] = result.Error ?? _localizer["The payment was not made."];
    }

    private async Task ChangeCard(PaymentType paymentType)
    {
        _errors.Clear();
        // Sends the ids of every instalment read from the session to the chosen provider in one
        // call.
        var response = await _paymentProviderClientFactory.PaymentProvider(paymentType).Authorize(_installments.Select(i => i.Id).ToList());
        // Only a success that carries a URL navigates away. A success without a URL sets no error,
        // and a cancelled answer leaves _errors empty.
        if (response.Success && !string.IsNullOrEmpty(response.Url))
            _navigationManager.NavigateTo(response.Url);
        else if (!response.Cancelled)
            _errors[paymentType] = response.Errors.FirstOrDefault() ?? _localizer["The card was not changed."];
    }
}
