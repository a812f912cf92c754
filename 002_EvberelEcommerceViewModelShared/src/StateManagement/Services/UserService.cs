/*
 * Manages the signed-in guest's profile and validation result, cached in a private
 * UserProfileState. At construction the profile is restored from PersistentComponentState under
 * "ProfileInfo", and Persist writes it back under that key. Two LazyWrappers call the profile and
 * validation APIs, store the results and raise ProfileChanged. The service listens to the auth
 * state's Changed event: after a login it validates the guest, then either sends them to the
 * additional-details page or marks them valid, and then loads the basket. The update and upload
 * methods call an API, store the returned profile and raise ProfileChanged.
 */
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.State;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using TraderX.Core.Components.UI;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services
{
    public class UserService : IDisposable
    {
        /// <summary>
        /// Not readonly, because OnAuthChanged swaps in a fresh instance on sign-out to drop both
        /// cached values. The wrapper lambdas read this field on each call, so they see the new
        /// instance.
        /// </summary>
        private UserProfileState _userProfileState;
        private readonly IGuestProfileApi _guestProfileApi;
        private readonly IAccountPhotoApi _accountPhotoApi;
        private readonly IAccountStatisticApi _statisticsApi;
        private readonly IAuthState _userAuthState;
        private readonly NavigationManager _navigationManager;
        private readonly ISignUpSignInApi _signInSignUpApi;
        private readonly IBasketApi _basketApi;
        private readonly IBootstrapState _bootstrapState;
        private readonly IEvberelState _evberelState;
        private readonly PersistentComponentState _persistentComponentState;
        private PersistingComponentStateSubscription persistingSubscription;
        public LazyWrapper<ValidatedGuest> UserProfileValidity { get; }
        public LazyWrapper<SimpleGuestProfile> UserProfile { get; }

        public event EventHandler ProfileChanged;

        public UserService(IGuestProfileApi guestProfileApi, IAuthState userAuthState,
            NavigationManager navigationManager, ISignUpSignInApi signInSignUpApi,
            IBasketApi basketApi, IBootstrapState bootstrapState,
            IEvberelState evberelState, PersistentComponentState persistentComponentState,
            IAccountPhotoApi? accountPhotoApi,
            IAccountStatisticApi? statisticsApi
        )
        {
            _guestProfileApi = guestProfileApi;
            _userAuthState = userAuthState;
            _navigationManager = navigationManager;
            _signInSignUpApi = signInSignUpApi;
            _basketApi = basketApi;
            _bootstrapState = bootstrapState;
            _evberelState = evberelState;  
            _persistentComponentState = persistentComponentState;
            _accountPhotoApi = accountPhotoApi;
            _statisticsApi = statisticsApi;

            _userProfileState = new UserProfileState();

            // Restoring before the wrappers are built means the UserProfile getter first returns
            // the saved profile. The key must match the one in Persist.
            if (persistentComponentState.TryTakeFromJson<SimpleGuestProfile>(
                "ProfileInfo", out var UserProfileRestored))
            {
                _userProfileState.UserProfileInfo = UserProfileRestored;
            }

            persistingSubscription = persistentComponentState.RegisterOnPersisting(Persist);

            // Fetches the authenticated profile, stores it and raises ProfileChanged; the third
            // delegate returns the cached profile.
            UserProfile = new LazyWrapper<SimpleGuestProfile?>(
            async () => 
            { 
               return await _guestProfileApi.GetAuthenticatedUserProfile();
            },
            (SimpleGuestProfile profile) => 
            { 
                _userProfileState.UserProfileInfo = profile;
                ProfileChanged?.Invoke(this, EventArgs.Empty);
            },
            () => _userProfileState.UserProfileInfo
            );
            // Same pattern as UserProfile, but it calls ValidateGuest and caches the validation
            // result.
            UserProfileValidity = new LazyWrapper<ValidatedGuest?>(
                async () => 
                { 
                    return await _signInSignUpApi.ValidateGuest();
                },
                (ValidatedGuest validity) => 
                { 
                    _userProfileState.UserProfileValidity = validity;
                    ProfileChanged?.Invoke(this, EventArgs.Empty);
                },
                () => _userProfileState.UserProfileValidity
                );

            // Auth may be null, in which case there is no subscription. The immediate call handles
            // a sign-in that already exists when the service is built.
            if (_userAuthState.Auth != null)
            {
                _userAuthState.Auth.Changed += OnAuthChanged;
                OnAuthChanged();
            }
        }

        public Task Persist()
        {
            _persistentComponentState.PersistAsJson("ProfileInfo", _userProfileState.UserProfileInfo);

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            // Mirrors the constructor's null check, so an unsubscribe only happens where a
            // subscribe happened.
            if (_userAuthState.Auth != null)
                _userAuthState.Auth.Changed -= OnAuthChanged;
            persistingSubscription.Dispose();
        }

        public async Task Initialize()
        {
            // Without a non-blank token no API is called, and both values stay as restored or
            // null.
            if (!String.IsNullOrWhiteSpace(_userAuthState.Token.GetItem()))
            {
                await BootstrapLazyGets();
            }
        }

        /// <summary>
        /// Runs one after the other: the profile first, then validation.
        /// </summary>
        private async Task BootstrapLazyGets()
        {
            await UserProfile.LazyGet();
            await UserProfileValidity.LazyGet();
        }

        private async void OnAuthChanged()
        {
            var auth = _userAuthState.Auth.GetItem();
            var token = _userAuthState.Token.GetItem();
            // A guest counts as signed in only when auth is present and both UserId and the token
            // are non-blank.
            if (auth != null && !string.IsNullOrWhiteSpace(auth.UserId) && !string.IsNullOrWhiteSpace(token))
            {
                if(_bootstrapState.CameFromLogin)
                {
                    
                    // The flag is cleared before the first await, so a Changed event raised during
                    // the awaits does not run the login flow again.
                    _bootstrapState.CameFromLogin = false;
                    var guestResponse = await UserProfileValidity.LazyGet();
                    if (guestResponse.MissingMandatoryDetails)
                    {
                        // These are the forceLoad and replace arguments: both false, so navigation
                        // stays in the app and adds a history entry.
                        _navigationManager.NavigateTo("/additionaldetails", false, false);
                    }
                    else
                    {
                        _evberelState.IsGuestValidState.SetItem(true);
                    }

                    // The basket is fetched whether or not details are missing, and it is stored
                    // only when Success is true.
                    BasketResponse basket = await _basketApi.Get();
                    if (basket.Success)
                    {
                        _evberelState.Basket.SetItem(basket.Result);
                    }
                }
            }
            else if (_userProfileState.UserProfileInfo != null && auth == null)
            {
                _userProfileState = new UserProfileState();
            }
        }

        // Using this update for login / sign up
        public async Task UpdateProfile(UpdateContactInformationRequest request)
        {
            // Used for login and sign-up. The returned profile is stored only when it has a
            // GuestReference, but ProfileChanged fires in every case.
            var profile = await _signInSignUpApi.UpdateContactInformation(request);

            if (profile.GuestReference != null)
            {
                _userProfileState.UserProfileInfo = profile;
            }

            ProfileChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The returned profile is stored only if GuestReference is non-empty. The event fires and
        /// the response is returned either way, so the caller has to check it.
        /// </summary>
        public async Task<SimpleGuestProfile> UpdateProfile(SimpleGuestProfile request)
        {
            var response = await _guestProfileApi.UpdateProfile(request);

            if (!string.IsNullOrEmpty(response.GuestReference))
            {
                _userProfileState.UserProfileInfo = response;
            }

            ProfileChanged?.Invoke(this, EventArgs.Empty);

            return response;
        }

        public async Task<SimpleGuestProfile> UpdateProfileViaPaymentPlan(SimpleGuestProfile request)
        {
            // Same flow as UpdateProfile, but it goes through the payment-owner detail endpoint.
            var response = await _guestProfileApi.UpdatePaymentOwnerDetail(request);

            if (!string.IsNullOrEmpty(response.GuestReference))
            {
                _userProfileState.UserProfileInfo = response;
            }

            ProfileChanged?.Invoke(this, EventArgs.Empty);
            return response;
        }

        public async Task<bool> UploadPhoto(GuestPhotoUploadInfo request)
        {
            Response<bool> response =  await _accountPhotoApi.Upload(request);

            // The profile is fetched again and overwrites the cache whatever the upload outcome;
            // ProfileChanged fires only when the upload succeeded.
            var result = await _guestProfileApi.GetAuthenticatedUserProfile();
            _userProfileState.UserProfileInfo = result;

            if(response.Success)
            {
                ProfileChanged?.Invoke(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        public async Task<LeaderboardGroupInfo?> ShareStatistics()
        {
            LeaderboardResponse? response = await _statisticsApi.ShareSettingsAndGetLeaderboard();

            // The profile is refreshed before the outcome is checked. On failure an empty
            // LeaderboardGroupInfo is returned instead of null, and no event is raised.
            var result = await _guestProfileApi.GetAuthenticatedUserProfile();
            _userProfileState.UserProfileInfo = result;

            if (!response.Success)
            {
                return new LeaderboardGroupInfo();
            }

            ProfileChanged?.Invoke(this, EventArgs.Empty);
            return response.Result;
            
        }
    }
}
