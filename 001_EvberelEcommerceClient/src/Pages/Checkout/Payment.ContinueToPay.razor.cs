/*
 * Runs the payment step of checkout: validates the guest, payment plan, terms and billing details,
 * then either places a fully paid order or hands off to the credit card, Afterpay or online EFTPOS
 * flow. It also switches payment types, applies and removes promo codes, and updates guest
 * profiles. HandleContinueToPay is the main entry point; its checks run in a fixed order and stop
 * at the first failure. The page state it reads, such as _basketInfo, _checkoutResponse,
 * _leadGuestSet and _isProcessing, is shared with the rest of the partial class. Server responses
 * are pushed back into that state through SetPageVariables.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.Client.PaymentProviders;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.Client.State;
using Evberel.Ecommerce.Client.State.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Evberel.Ecommerce.ViewModel.Shared.Models.Payment;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Authentication.WebAssembly.Msal.Models;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Shared.Services;
using TraderX.Core.SEOModule.Shared.Helpers;
using TraderX.Core.Shared;
using TraderX.Core.Shared.Client.StateManagement;
using static System.Net.WebRequestMethods;

namespace Evberel.Ecommerce.Client.Pages.Checkout
{
	public partial class Payment : ComponentBase
	{
		/// <summary>
		/// Blazor's renderer assigns every [Inject] property before lifecycle methods run; the
		/// null! initializers only silence nullable warnings.
		/// </summary>
		[Inject] CookieStorageService _cookieStorageService { get; set; } = null!;
		[Inject] IBillingAddressApi _billingAddressApi { get; set; } = null!;
        [Inject] PaymentProviderClientFactory _paymentProviderClientFactory { get; set; } = null!;
        [Inject] GuestServicesService _gsService { get; set; } = null!;
        [Inject] WarningMessageService _warningMessageService { get; set; } = null!;
        [Inject] CartService _cartService { get; set; } = null!;
        [Inject] UserService _userService { get; set; } = null!;
        [Inject] PersistentComponentState _persistingState { get; set; } = null!;
        [Inject] NavigationManager _navigationManager { get; set; } = null!;
        [Inject] IJSRuntime _jsRuntime { get; set; } = null!;
        [Inject] IBootstrapState _bootstrapState { get; set; } = null!;
        [Inject] ILocalStorageService _localStorage { get; set; } = null!;
        [Inject] IGoogleAnalyticService _googleAnalyticService { get; set; } = null!;
        [Inject] IEvberelModalService _modalService { get; set; } = null!;
        [Inject] IGuestProfileApi _guestProfileApi { get; set; } = null!;
        [Inject] ICheckoutGuestDetailsApi _checkoutGuestDetailsApi { get; set; } = null!;
        [Inject] ICheckoutPaymentApi _checkoutPaymentApi { get; set; } = null!;
        [Inject] IEvberelBannerService _bannerService { get; set; } = null!;
        [Inject] ICultureProvider _cultureProvider { get; set; } = null!;
        [Inject] IStringLocalizer<Payment> _localizer { get; set; } = null!;
        [Inject] IEvberelState _evberelState { get; set; } = null!;

        private PayAnonymouslyRequest _anonymousGuestOrderDetails { get; set; } = new PayAnonymouslyRequest();

        /// <summary>
        /// Each ActivityMonitor wraps awaited calls through RunTask, so promo code, payment
        /// selection and terms work can each be tracked separately.
        /// </summary>
        private ActivityMonitor _activityMonitor = new ActivityMonitor();
        private ActivityMonitor _paymentMonitor = new ActivityMonitor();
        private ActivityMonitor _promoCodeMonitor = new ActivityMonitor();
        private ActivityMonitor _paymentSelectionMonitor = new ActivityMonitor();
        private ActivityMonitor _termsMonitor = new ActivityMonitor();

        /// <summary>
        /// SetPaymentType reads this to find an existing stored value payment; the empty default
        /// means no such payment is found.
        /// </summary>
        private IEnumerable<PaymentInfo> _currentPayments = new List<PaymentInfo>();
        private PaymentSettings _paymentSettings = new PaymentSettings();
        private string _paymentProviderValidationMessage = string.Empty;
        /// <summary>
        /// Errors keyed by payment type, cleared at the start of HandleContinueToPay and
        /// SetPaymentType so errors from an earlier attempt do not carry over.
        /// </summary>
        private Dictionary<PaymentType, string> _paymentProviderErrors = new Dictionary<PaymentType, string>();
        /// <summary>
        /// Sent to the server by AssignBillingAddress, but only when the active provider client
        /// requires a billing address.
        /// </summary>
        private GuestBillingAddressInfo _guestBillingAddress = new GuestBillingAddressInfo();

        /// <summary>
        /// Runs the checks in this order: guest services permission, payment plan, anonymous guest
        /// form, terms, then balance and provider dispatch. A failure stops the sequence and shows
        /// a warning banner.
        /// </summary>
        private async Task HandleContinueToPay()
		{
			// Clearing here means any provider errors shown afterwards come from this attempt
			// only.
			_paymentProviderErrors.Clear();

            // In guest services mode, a staff user without basket payment permission is stopped
            // here. This happens before _isProcessing is set, so nothing needs resetting.
            GuestServicesMode? modeState = await this._gsService.GetGuestServiceModeState();
            bool hasCreditCardPermission = await this._gsService.CanTakeBasketPayment();

            if (modeState != null && modeState.Enabled && !hasCreditCardPermission)
            {
                _bannerService.Open(_localizer["Insufficient Permission"], BannerVariant.Warning);
                return;
            }

            //Update order reference on gs state.
            await this._gsService.SetOrderRefState(this._basketInfo.OrderReference);

            // StateHasChanged is called so the busy state renders before the awaits below. Every
            // early return after this point sets _isProcessing back to false.
            this._isProcessing = true;
			StateHasChanged();

            // Stays null unless the guest details capture form is validated below; the credit card
            // branch uses it to update the payment plan owner's profile.
            EvberelPaymentPlanGuestProfile? paymentPlanProfile = null;

            // validate payment plan
            if (_paymentPlansPresent)
            {
                if (!_leadGuestSet)
                {
                    // The wording depends on the mode: guest services staff are told to set a lead
                    // guest, while a shopper is asked to log in.
                    string msg = (_guestServicesMode?.Enabled ?? false) ? _localizer["Payment Plan's require a lead guest to be set."] : _localizer["Please log in to purchase via Payment Plan"];
                    _bannerService.Open(new BannerRequest(msg, BannerVariant.Warning, 500));
                    this._isProcessing = false;
                    return;
                }

                // The existing buyer's details are tried first. The capture form is validated only
                // when any of the four required fields is blank, and that path is the only one
                // that yields a profile.
                bool paymentPlanDetailsValid = ValidateExistingGuestDetails(_paymentPlanBuyer);
                if (!paymentPlanDetailsValid)
                {
                    (paymentPlanDetailsValid, paymentPlanProfile) = ValidateGuestDetailsCaptureForm();
                }

                // && short-circuits, so the terms form is validated, and shows its banners, only
                // when the owner details pass. ContinueToPayment runs only if both checks pass and
                // is told whether any balance is due now.
                bool cancel = !paymentPlanDetailsValid || !IsTermFormValid();
                if (!cancel)
                {
                    cancel = !await ContinueToPayment(_checkoutResponse.OutstandingBalanceDueNow > 0);
                }

                if (cancel)
                {
                    this._isProcessing = false;
                    return;
                }
            }

            // Cleared so that a message from an earlier attempt is not left showing if this
            // attempt succeeds.
            _paymentProviderValidationMessage = string.Empty;
			//If we don't have a guest of any type we need to validate that we have all the info for an anon checkout
			if (!_leadGuestSet)
			{
				// This check runs only without a lead guest, so an anonymous checkout must
				// complete the guest form. Logged-in or staff-selected guests skip it.
				if (!_anonymousGuestOrderDetailsContext.Validate())
				{
					// With several failures a single generic banner is shown instead of one banner
					// per field.
					var messages = _anonymousGuestOrderDetailsContext.GetValidationMessages().ToList();
					if(messages.Count() > 1) //if there's more than one message, pop up a generic message
					{
						_bannerService.Open(new BannerRequest(_localizer["Please ensure you have completed the guest information form."], BannerVariant.Warning, 3000));
					}
					else //if there's only one message, just pop up the first message
					{
						_bannerService.Open(messages.First(), BannerVariant.Warning);
					}

                    this._isProcessing = false;
                    return; //stop execution and force the guest to complete the form
				}
			}

            //Always confirm term page parity
            if (IsTermFormValid())
			{
				//When the order is paid in FULL - either via promotional codes or other incentives
				if (_outstandingBalance <= 0 && !_paymentPlansPresent)
				{
					// Reached when nothing is left to charge, for example when a promo covers the
					// total, and no payment plan is present. Success navigates to the confirmation
					// page with the new order's Id; failure shows only the first error.
					var response = await _checkoutPaymentApi.TryPlaceOrder();

					if (response.Success)
                        _navigationManager.NavigateToConfirmation(response.Result.Id.ToString());
					else
						_bannerService.Open(response.Errors.First(),BannerVariant.Warning);
				}
				else
                {
                    // Null when no provider client is set. The comparison below is then false, and
                    // dispatch falls through to the Afterpay and EFTPOS checks on
                    // _activePaymentType.
                    var pType = _paymentProviderClient?.PaymentProviderType;

                    // The credit card branch is chosen from the provider client's type. The other
                    // two branches depend on the selected payment type together with an
                    // availability flag.
                    if (pType == PaymentProviderType.CreditCard)
					{
                        //Update payment plan owner details if available
                        if (_paymentPlansPresent && !_paymentPlanGuestAllDetailsValid && paymentPlanProfile != null)
                        {
                            // Runs only when a profile came from the capture form and the stored
                            // owner details are not all valid, so complete stored details are
                            // never overwritten.
                            await UpdateProfileViaPaymentPlan(paymentPlanProfile);
                        }

                        // If the payment provider requires a billing address we need to pass that to the server
                        if (_paymentProviderClient?.BillingAddressRequired ?? false)
					    {
						    // If the address is invalid, the attempt stops before anything is
						    // sent, and the form's validation banner is shown.
						    if (!IsBillingAddressValid()) 
						    {
                                this._isProcessing = false;
                                return; //return if we have outstanding validation issues
						    }

                            // The address is assigned before HandleCompletePayment runs, so the
                            // server has it when the payment is made. SaveChanges carries the
                            // user's choice to keep the address.
                            await _checkoutGuestDetailsApi.AssignBillingAddress(new GuestBillingAddressRequest()
                            {
                                BillingAddressInfo = this._guestBillingAddress,
                                SaveChanges = this._saveBillingAddressChanges
                            });
                        }
                        
                        // Run through _paymentSelectionMonitor, the same monitor used for payment
                        // type changes.
                        await _paymentSelectionMonitor.RunTask(HandleCompletePayment());
					}
					else if (_activePaymentType == PaymentType.Afterpay && _afterpayAvailable)
                    {
						// Reached only when Afterpay is both selected and available; otherwise
						// control falls through to the EFTPOS check and then to the fallback.
						await HandlePayWithAfterpay();
                    }
                    else if(_activePaymentType == PaymentType.WorldlineOnlineEftpos && _onlineEftposAvailable)
                    {
                        // Reached only when online EFTPOS is both selected and available.
                        await HandlePayWithOnlineEftpos();
                    }
					else
					{
						// No provider matched. The message names the stored value option and is
						// kept in the field as well as shown in a banner.
						_paymentProviderValidationMessage = _localizer["Please select a payment provider or add {0}", _storedValueName].Value;
                        _bannerService.Open(_paymentProviderValidationMessage, BannerVariant.Warning);
					}
				}
			}

            // Also reached after a successful payment or navigation, and when the terms form is
            // invalid; in that case IsTermFormValid has already shown its banners.
            _isProcessing = false;
        }

        
        /// <summary>
        /// Asks the server to switch the selected payment type. Guest services mode blocks Afterpay
        /// and stored value, and only one stored value payment is allowed at a time.
        /// </summary>
        private async Task SetPaymentType(PaymentType paymentType)
        {
            _paymentProviderValidationMessage = string.Empty;
            _paymentProviderErrors.Clear();

            GuestServicesMode? modeState = await this._gsService.GetGuestServiceModeState();

            if (modeState != null && modeState.Enabled && paymentType == PaymentType.Afterpay)
            {
                _bannerService.Open(_localizer["Insufficient Permission. You cannot use afterpay on behalf of the guest."], BannerVariant.Warning);
                return;
            }

            if (modeState != null && modeState.Enabled && paymentType == PaymentType.StoredValue)
            {
                _bannerService.Open(_localizer["Insufficient Permission. You cannot use stored value on behalf of the guest."], BannerVariant.Warning);
                return;
            }

            // One stored value has been allocated - tell the user they need to remove the payment first before
            // a new one is added to cover the remaining
            if (paymentType == PaymentType.StoredValue)
            {
                // The check uses the payment list shown on the page. A second stored value payment
                // is refused, and the user must remove the first one to change its amount.
                PaymentInfo? storedPayment = _currentPayments.FirstOrDefault(p => p.PaymentType == PaymentType.StoredValue);
                if (storedPayment != null)
                {
                    _bannerService.Open(_localizer["You can only have one {0} payment, to change the amount remove the payment and add a new one", storedPayment.Description], BannerVariant.Warning);
                    return;
                }
            }

            // The enum is sent as its integer value. On success the whole page state is refreshed
            // from the server's response.
            var response = await _paymentSelectionMonitor.RunTask(_checkoutPaymentApi.ChangePaymentType(new ChangePaymentTypeRequest() {  PaymentType = (int)paymentType }));
            if (response.Success)
            {
                await SetPageVariables(response.Result);
            }
            else
            {
                // Multiple errors are joined with commas, so errors "A" and "B" show as the single
                // banner "A,B".
                string errors = string.Join(',', response.Errors);
                _bannerService.Open(errors, BannerVariant.Warning);
            }
        }

        /// <summary>
        /// Switches back to DefaultPaymentType() with no guest services or stored value checks and
        /// without a monitor; failures are reported the same way as in SetPaymentType.
        /// </summary>
        private async Task ResetPaymentType()
        {
            var response = await _checkoutPaymentApi.ChangePaymentType(new ChangePaymentTypeRequest() { PaymentType = (int)DefaultPaymentType() });
			if (response.Success)
			{
				await SetPageVariables(response.Result);
			}
			else
			{
				string errors = string.Join(',', response.Errors);
				_bannerService.Open(errors, BannerVariant.Warning);
			}
		}

		/// <summary>
		/// When the form is invalid and both disclosure and terms are required, two banners are
		/// shown. The disclosure banner names the payment plan description.
		/// </summary>
		private bool IsTermFormValid()
		{
			bool valid = this._termsForm.Validate();
			if (!valid)
			{
				if (this._termsForm.DisclosureRequired)
				{
					_bannerService.Open(_localizer["Please confirm you have read the {0}.", _paymentPlanSettings.PaymentPlanDescription].Value, BannerVariant.Warning);
				}

				if (this._termsForm.TermsRequired)
				{
					_bannerService.Open("Complete the terms and conditions.", BannerVariant.Warning);
				}
			}

			return valid;
		}

		/// <summary>
		/// Validates the billing address form and shows a single warning banner if any field fails.
		/// </summary>
		private bool IsBillingAddressValid()
		{
			bool valid = this._billingAddressForm.Validate();
            if (!valid)
            {
                _bannerService.Open(new BannerRequest(_localizer["Please enter a valid billing address."], BannerVariant.Warning, 3000));
            }

            return valid;
		}

		/// <summary>
		/// Copies edited Afterpay buyer fields into the existing profile, but only where the edit
		/// settings allow it and the value differs. UpdateProfile is called only if at least one
		/// field changed.
		/// </summary>
		private async Task UpdateExistingProfile()
		{
			bool needsUpdating = false;
            // Country is stored as a name, so the buyer's CountryCode is looked up in _countries;
            // a code with no match gives null.
            string country = _countries.FirstOrDefault(s => s.Id == _afterpaybuyer.CountryCode)?.Name ?? null;

			if (IsProfileFieldEditable(_guestProfileEditSettings.City, _existingAfterpaybuyer.AddressCity) && _existingAfterpaybuyer.AddressCity != _afterpaybuyer.AddressCity)
			{
				_existingAfterpaybuyer.AddressCity = _afterpaybuyer.AddressCity;
				needsUpdating = true;
			}
			if (IsProfileFieldEditable(_guestProfileEditSettings.Postcode, _existingAfterpaybuyer.AddressPostcode) && _existingAfterpaybuyer.AddressPostcode != _afterpaybuyer.AddressPostcode)
			{
                _existingAfterpaybuyer.AddressPostcode = _afterpaybuyer.AddressPostcode;
                needsUpdating = true;
			}
			if (IsProfileFieldEditable(_guestProfileEditSettings.Street, _existingAfterpaybuyer.AddressStreet) && _existingAfterpaybuyer.AddressStreet != _afterpaybuyer.AddressStreet)
			{
				_existingAfterpaybuyer.AddressStreet = _afterpaybuyer.AddressStreet;
				needsUpdating = true;
			}
			if (IsProfileFieldEditable(_guestProfileEditSettings.Country, _existingAfterpaybuyer.AddressCountry) && _existingAfterpaybuyer.AddressCountry != country)
			{
                _existingAfterpaybuyer.AddressCountry = country;
                needsUpdating = true;
			}
			if (IsProfileFieldEditable(_guestProfileEditSettings.RegionOrState, _existingAfterpaybuyer.AddressState) && _existingAfterpaybuyer.AddressState != _afterpaybuyer.AddressState)
			{
				_existingAfterpaybuyer.AddressState = _afterpaybuyer.AddressState;
				needsUpdating = true;
			}

			if (needsUpdating && _existingAfterpaybuyer != null)
			{
				await _userService.UpdateProfile(_existingAfterpaybuyer);
			}
		}

        /// <summary>
        /// Builds a full profile from the lead guest on the checkout response, then overwrites the
        /// phone, email and names with the captured values. Without a lead guest there is nothing
        /// to update and it returns.
        /// </summary>
        private async Task UpdateProfileViaPaymentPlan(EvberelPaymentPlanGuestProfile profile)
        {
            if (!_leadGuestSet)
            {
                return;
            }
            if (profile != null)
            {
                SimpleGuestProfile simpleGuestProfile = new SimpleGuestProfile
                {
                    PhoneNumber = _checkoutResponse.LeadGuestProfile.PhoneNumber,
                    FirstName = _checkoutResponse.LeadGuestProfile.FirstName,
                    LastName = _checkoutResponse.LeadGuestProfile.LastName,
                    ContactEmail = _checkoutResponse.LeadGuestProfile.ContactEmail,
                    Title = _checkoutResponse.LeadGuestProfile.Title,
                    ActivePassCode = _checkoutResponse.LeadGuestProfile.ActivePassCode,
                    AddressCity = _checkoutResponse.LeadGuestProfile.AddressCity,
                    AddressCountry = _checkoutResponse.LeadGuestProfile.AddressCountry,
                    AddressPostcode = _checkoutResponse.LeadGuestProfile.AddressPostcode,
                    AddressState = _checkoutResponse.LeadGuestProfile.AddressState,
                    AddressStreet = _checkoutResponse.LeadGuestProfile.AddressStreet,
                    AgeGroupRules = _checkoutResponse.LeadGuestProfile.AgeGroupRules,
                    Available = _checkoutResponse.LeadGuestProfile.Available,
                    ContactPreferences = _checkoutResponse.LeadGuestProfile.ContactPreferences,
                    CoreGuestId = _checkoutResponse.LeadGuestProfile.CoreGuestId,
                    DateOfBirth = _checkoutResponse.LeadGuestProfile.DateOfBirth,
                    CountryCode = _checkoutResponse.LeadGuestProfile.CountryCode,
                    Gender = _checkoutResponse.LeadGuestProfile.Gender,
                    HasPublicStatistics = _checkoutResponse.LeadGuestProfile.HasPublicStatistics,
                    IsAssociate = _checkoutResponse.LeadGuestProfile.IsAssociate,
                    IsAuthenticatedUser = _checkoutResponse.LeadGuestProfile.IsAuthenticatedUser,
                    LoginEmail = _checkoutResponse.LeadGuestProfile.LoginEmail,
                    Photo = _checkoutResponse.LeadGuestProfile.Photo,
                    RentalDetails = _checkoutResponse.LeadGuestProfile.RentalDetails,
                };
                // Only these four contact fields come from the capture form; every other field
                // keeps the lead guest's current value.
                simpleGuestProfile.PhoneNumber = profile.PhoneNumber;
                simpleGuestProfile.ContactEmail = profile.ContactEmail;
                simpleGuestProfile.FirstName = profile.FirstName;
                simpleGuestProfile.LastName = profile.LastName;
                
                await _userService.UpdateProfileViaPaymentPlan(simpleGuestProfile);
            }
        }

        private async Task ApplyPromoCode()
		{
			// Trimming comes first, so "  SAVE10 " is compared as "SAVE10". If the basket already
			// holds SAVE10, the method returns without a server call.
			this._promoCode = this._promoCode?.Trim() ?? string.Empty;

			//If promo code hasn't changed, bail out.
			if (this._promoCode == (this._basketInfo.PromoCode ?? string.Empty))
				return;

            var response = await _promoCodeMonitor.RunTask(_checkoutPaymentApi.ApplyPromoCode(this._promoCode));
            string message;
            BannerVariant messageType;

            // The server must succeed and also report the same code, ignoring case; a success that
            // leaves a different code on the basket is treated as a failure.
            if (response.Success && string.Equals(this._promoCode, response.Result.BasketInfo.PromoCode ?? string.Empty, StringComparison.InvariantCultureIgnoreCase))
            {
                await SetPageVariables(response.Result);
                // After a successful call the basket's code decides the message: empty means the
                // code was removed, otherwise it was applied.
                message = string.IsNullOrEmpty(this._basketInfo.PromoCode) ? _paymentSettings.RemovePromoSuccessMessage : _paymentSettings.ApplyPromoSuccessMessage;
                messageType = BannerVariant.Success;
            }
            else
            {
                // Resets the input to the basket's current code so the field matches what is
                // actually applied.
                this._promoCode = this._basketInfo.PromoCode; //if we failed, lets revert to whatever was already inside the promo code field
                message = _paymentSettings.ApplyPromoFailureMessage;
                messageType = BannerVariant.Warning;
            }

            _bannerService.Open(message, messageType);
        }

        /// <summary>
        /// Removal is an apply with an empty code. If the basket has no code already,
        /// ApplyPromoCode returns early and no banner is shown.
        /// </summary>
        private async Task RemovePromoCode()
        {
            this._promoCode = string.Empty;
            await ApplyPromoCode(); //reuse method
        }

		private async Task UpdateContactPreferences(bool allowMarketing)
		{
            // The response is discarded, so a failed update is not reported to the user here.
            var response = await _termsMonitor.RunTask(_guestProfileApi.UpdateContactPreferences(allowMarketing));
        }

        /// <summary>
        /// CanEditIfBlank allows edits only to empty values: null or "" gives true, "Main St" gives
        /// false. Any setting not listed also returns false.
        /// </summary>
        private bool IsProfileFieldEditable(ProfileFieldEditability setting, string? value)
		{
			switch (setting)
			{
				case ProfileFieldEditability.CanEdit:
					return true;
				case ProfileFieldEditability.CannotEdit:
					return false;
				case ProfileFieldEditability.CanEditIfBlank:
					if (string.IsNullOrEmpty(value))
						return true;
					break;	
			}

			return false;
		}

		/// <summary>
		/// Null input gives an empty profile. A CountryCode of 0 is mapped to null so it reads as
		/// unset.
		/// </summary>
		private AfterpayGuestProfile MapToAfterpayGuestProfile(SimpleGuestProfile simpleGuestProfile)
		{
			if (simpleGuestProfile == null)
				return new AfterpayGuestProfile();

            AfterpayGuestProfile profile = new AfterpayGuestProfile()
            {
                ActivePassCode = simpleGuestProfile.ActivePassCode,
                AddressCity = simpleGuestProfile.AddressCity,
                AddressCountry = simpleGuestProfile.AddressCountry,
                AddressPostcode = simpleGuestProfile.AddressPostcode,
                AddressState = simpleGuestProfile.AddressState,
                AddressStreet = simpleGuestProfile.AddressStreet,
                AgeGroupRules = simpleGuestProfile.AgeGroupRules,
                Available = simpleGuestProfile.Available,
                ContactEmail = simpleGuestProfile.ContactEmail,
                ContactPreferences = simpleGuestProfile.ContactPreferences,
                CoreGuestId = simpleGuestProfile.CoreGuestId,
                CountryCode = simpleGuestProfile.CountryCode == 0 ? null : simpleGuestProfile.CountryCode,
                DateOfBirth = simpleGuestProfile.DateOfBirth,
                FirstName = simpleGuestProfile.FirstName,
                LastName = simpleGuestProfile.LastName,
                Gender = simpleGuestProfile.Gender,
                IsAssociate = simpleGuestProfile.IsAssociate,
                IsAuthenticatedUser = simpleGuestProfile.IsAuthenticatedUser,
                LoginEmail = simpleGuestProfile.LoginEmail,
                PhoneNumber = simpleGuestProfile.PhoneNumber,
                Photo = simpleGuestProfile.Photo,
				GuestReference = simpleGuestProfile.GuestReference
			};

            return profile;
		}

		/// <summary>
		/// Keeps only the four contact fields that payment plan validation checks; null input gives
		/// an empty profile.
		/// </summary>
		private EvberelPaymentPlanGuestProfile MapToEvberelPaymentPlanGuestProfile(SimpleGuestProfile? simpleGuestProfile)
		{
			if (simpleGuestProfile == null)
				return new EvberelPaymentPlanGuestProfile();

            return new EvberelPaymentPlanGuestProfile
            {
                ContactEmail = simpleGuestProfile.ContactEmail,
                FirstName = simpleGuestProfile.FirstName,
                LastName = simpleGuestProfile.LastName,
                PhoneNumber = simpleGuestProfile.PhoneNumber,
            };
		}

        /// <summary>
        /// All four fields must contain non-whitespace text; for example, a PhoneNumber of "  "
        /// fails.
        /// </summary>
        private bool ValidateExistingGuestDetails(EvberelPaymentPlanGuestProfile profile)
        {
            if (string.IsNullOrWhiteSpace(profile.PhoneNumber))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(profile.FirstName))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(profile.LastName))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(profile.ContactEmail))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the capture form's validation result unchanged, and shows a banner first when it
        /// is invalid.
        /// </summary>
        private (bool isValid, EvberelPaymentPlanGuestProfile? profile) ValidateGuestDetailsCaptureForm()
        {
            var profile = _guestDetailsCaptureForm.Validate();

            if (!profile.valid)
            {
                _bannerService.Open(_localizer["Payment Plan Owner Details are missing"], BannerVariant.Warning);
            }

            return profile;
        }

        /// <summary>
        /// Saves the payment type and amount in browser local storage under the GA payment key as
        /// one object.
        /// </summary>
        private async ValueTask GAEventSetPaymentType(string type, decimal amount)
        {
            await this._localStorage.SetItemAsync(Client.Services.GAHelper.GAPaymentKey, new { type, amount });
        }

		/// <summary>
		/// The checkout response is stored under the "PaymentCart" key; any code restoring it must
		/// read the same key. The work is synchronous, so a completed Task is returned.
		/// </summary>
		private Task Persist()
		{
			//Persisting the cart to JS state so we can render the cart payload to GA for tacking purchase events
			_persistingState.PersistAsJson("PaymentCart", this._checkoutResponse);
			return Task.CompletedTask;
		}
	}
}
