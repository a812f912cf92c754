/*
 * Handles guest stored-value accounts: balance lookup, topping up through a payment provider, and
 * navigation to the account payment page. A top-up first rejects non-positive charges, then stages
 * an order and records its id in browser local storage. It then asks the provider client chosen by
 * payment type to start the payment, and follows the URL it returns. The recorded id lets
 * HasOutstandingWorldlineTransaction check the order later, until ClearInProgressOrderId removes
 * it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.State.Services
{
    public class StoredValueService
    {
        private readonly IGuestStoredValueApi _storedValueApi;
        private readonly NavigationManager _navigationManager;
        private readonly IStringLocalizer<StoredValueService> _localizer;
        private readonly PaymentProviderClientFactory _paymentProviderClientFactory;
        private readonly ISessionStorageService _sessionStorage;
        private readonly ILocalStorageService _localStorage;
        /// <summary>
        /// Local-storage key for the staged top-up order id. It is written by TopUpAccount, read by
        /// HasOutstandingWorldlineTransaction and removed by ClearInProgressOrderId.
        /// </summary>
        public const string InProgressOrderIdKey = "InProgressOrderId";
        public StoredValueService(IGuestStoredValueApi storedValueApi, NavigationManager navigationManager, IStringLocalizer<StoredValueService> localizer, PaymentProviderClientFactory paymentProviderClientFactory, ISessionStorageService sessionStorage, ILocalStorageService localStorageService)
        {
            _storedValueApi = storedValueApi;
            _navigationManager = navigationManager;
            _localizer = localizer;
            _paymentProviderClientFactory = paymentProviderClientFactory;
            _sessionStorage = sessionStorage;
            _localStorage = localStorageService;
        }

        public async Task<decimal> GetStoredValueBalanceOfAssociate(int guestId)
        {
            return await _storedValueApi.GetAssociateStoredValueBalance(guestId);
        }

        /// <summary>
        /// TotalCharge is validated and charged by the provider, while TopUpAmount is the amount
        /// staged on the order. A zero or negative charge returns a localized error without any API
        /// call.
        /// </summary>
        public async Task<TopUpResult> TopUpAccount(TopUpRequest request)
        {
            if (request.TotalCharge <= 0)
            {
                return new TopUpResult
                {
                    Success = false,
                    Error = _localizer["No top up amount has been entered."]
                };
            }

            var type = new StageStoredValueRequest()
            {
                GuestId = request.GuestId,
                Amount = request.TopUpAmount,
                BillingAddressRequest = request.BillingAddressRequest,
                PaymentType = request.PaymentType
            };

            var stagedResponse = await _storedValueApi.StageTopUpOrder(type);

            if (stagedResponse.Success)
            {
                // The id is saved before the provider call and the redirect, so it survives
                // leaving the app. It stays stored even if the provider call then fails.
                await _localStorage.SetItemAsync(InProgressOrderIdKey, stagedResponse.StagedOrderId);
                var client = _paymentProviderClientFactory.PaymentProvider(request.PaymentType);

                // Location falls back to the name of the Basket enum value when the request gives
                // none.
                var response = await client.TopUpStoredValue(new StoredValueTopUpRequest()
                {
                    OrderId = stagedResponse.StagedOrderId,
                    StoredValueTopUpLocation = request.Location ?? StoredValueTopUpLocation.Basket.ToString()
                }, request.TotalCharge);

                // A "Cancel" result is checked before Success and counts as success with no
                // navigation.
                if (response.Result == "Cancel")
                {
                    return new TopUpResult
                    {
                        Success = true
                    };
                }
                if (response.Success)
                {
                    // On success the provider's Result is the URL the browser is sent to.
                    _navigationManager.NavigateTo(response.Result, false);
                }
                else
                {
                    // Only the first provider error is reported.
                    return new TopUpResult
                    {
                        Success = false,
                        Error = response.Errors.FirstOrDefault()
                    };
                }
                return new TopUpResult
                {
                    Success = true
                };
            }
            // Staging failed, so nothing was stored and no provider was called; the first staging
            // error is returned.
            return new TopUpResult
            {
                Success = false,
                Error = stagedResponse.Errors.FirstOrDefault()
            };
        }

        /// <summary>
        /// A null profile removes any profile saved under "storedvalue" in session storage;
        /// otherwise the profile is saved there before navigating to the stored-value account
        /// payment page.
        /// </summary>
        public async Task NavigateToPayment(SimpleGuestProfile profile = null)
        {
            if (profile is null)
            {
                await _sessionStorage.RemoveItemAsync("storedvalue");
            }
            else
            {
                await _sessionStorage.SetItemAsync("storedvalue", profile);
            }
            
            _navigationManager.NavigateToAccountPayment("storedvalue");
        }
        
        /// <summary>
        /// Returns false without an API call when no order id is stored or it is blank; otherwise
        /// the API decides.
        /// </summary>
        public async Task<bool> HasOutstandingWorldlineTransaction()
        {
            var orderId = await _localStorage.GetItemAsync<string>(InProgressOrderIdKey);
            return !string.IsNullOrWhiteSpace(orderId) &&
                   await _storedValueApi.CheckIfOutstandingWorldlineTransaction(orderId);
        }

        /// <summary>
        /// Removes the tracked order id, so later outstanding-transaction checks return false
        /// without calling the API.
        /// </summary>
        public async Task ClearInProgressOrderId()
        {
            await _localStorage.RemoveItemAsync(InProgressOrderIdKey);
        }
    }
}
