/*
 * Implements the signed-in guest's account profile page as a Blazor component with a hand-written
 * render tree. At start-up it reads edit settings and the country list from the bootstrap state.
 * Through an activity monitor it then loads the profile, profile options and billing address, and
 * copies them into one form model, `_contactInfo`, that every input binds to. On a valid submit it
 * sends the profile back, updates the billing address only when the helper reports a change, and
 * reloads the form from the returned data. Subscriptions made during initialization are removed in
 * `Dispose`, and the query string can trigger a password-change result banner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Evberel.Core.Constants;
using Evberel.Components.Client.Helpers;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Evberel.Ecommerce.ViewModel.Shared.Models.ProfileOptions;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Localization;
using TraderX.Core.AuthenticationModule.Client;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using StateManagement = TraderX.Core.Shared.Client.StateManagement;
using ErrorMessage = Evberel.Ecommerce.ViewModel.Shared.Exceptions.ErrorMessage;

namespace Evberel.Ecommerce.Client.Pages.Account
{
    /// <summary>
    /// Both routes lead to this page; `Authorize` limits it to authenticated users, and it renders
    /// inside `AccountLayout`.
    /// </summary>
    [SEOHint("Profile"), Authorize, Layout(typeof(AccountLayout)), Route("/account"), Route("/account/profile")]
    public class Profile : ComponentBase, IDisposable
    {
        [CascadingParameter] public AccountLayout Layout { get; set; }
        [Inject] private IAzureADB2CHelperService _b2cHelperService { get; set; }
        [Inject] private IEvberelBannerService _bannerService { get; set; }
        [Inject] private IStringLocalizer<Profile> _localizer { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        [Inject] private IBillingAddressApi _billingAddressApi { get; set; }
        /// <summary>
        /// Source of the bootstrap data read once in `OnInitializedAsync`: field edit settings,
        /// guest pass settings, feature flags and the country list.
        /// </summary>
        [Inject] private IBootstrapState _bootsrapState { get; set; }
        [Inject] private UserService _userService { get; set; }
        [Inject] private ModalService _modalService { get; set; }
        [Inject] private IGuestProfileApi GuestProfileApi { get; set; }
        [Inject] private ILoginHelperService _loginHelper { get; set; }
        /// <summary>
        /// Photo string shown in `ProfilePhoto` and sent back as `Photo` on save; it is set from
        /// the loaded profile or after a successful upload.
        /// </summary>
        private string? _profilePhoto;
        /// <summary>
        /// Cleared and set again by `PopulateModel`; the photo upload button and the read-only
        /// photo notice are rendered only while this is true.
        /// </summary>
        private bool _profilePhotoLoaded;

        /// <summary>
        /// Last profile received from the server. Read-only checks compare against it, not against
        /// the form, and `HandleValidSubmit` copies its `CoreGuestId` and `GuestReference` into
        /// every update.
        /// </summary>
        private SimpleGuestProfile _guestProfile = new SimpleGuestProfile();

        /// <summary>
        /// Form model bound to `_editContext`. `PopulateModel` changes its properties in place
        /// instead of replacing it, so the `EditContext` built over this instance stays attached to
        /// the inputs.
        /// </summary>
        private UpdateGuestProfileInformationRequest _contactInfo =
            new UpdateGuestProfileInformationRequest();

        /// <summary>
        /// Billing address as last fetched or as returned by the last billing update.
        /// </summary>
        private GuestBillingAddressInfo _billingAddressInfo = new GuestBillingAddressInfo();

        /// <summary>
        /// Lookup tables for the select inputs; it may become null after loading, and
        /// `GetProfileOptionsByKey` and the Gender/Ability option builders guard against that.
        /// </summary>
        private GuestProfileOptionsInfo? _guestProfileOptions = new GuestProfileOptionsInfo();

        /// <summary>
        /// Per-field editability rules; `BuildLoadedContent` renders nothing while this is null.
        /// </summary>
        private GuestProfileEditSettings _guestProfileEditSettings;
        /// <summary>
        /// Its `AllowSelfAssignPass` flag decides whether the "Add new pass" button is shown.
        /// </summary>
        private GuestPassSettings _guestPassSettings;
        /// <summary>
        /// When true, the "share your statistics" toggle is rendered.
        /// </summary>
        private bool _enableStatistics;
        /// <summary>
        /// When true, the newsletter/promotional toggle is rendered.
        /// </summary>
        private bool _enableNewsletterSubscription;

        /// <summary>
        /// Runs `InitializePage` and is handed to `ActivityStatusView`, which chooses between the
        /// skeleton and the loaded form.
        /// </summary>
        private readonly StateManagement.ActivityMonitor _profileEditMonitor = new();
        /// <summary>
        /// Errors from the last failed save; it is replaced at the start of each submit, and a
        /// non-empty list removes the success style from the response text.
        /// </summary>
        private List<ErrorMessage> _errorMessages = new List<ErrorMessage>();

        /// <summary>
        /// True while a save is in progress; the Save button shows a small spinner during that
        /// time.
        /// </summary>
        private bool _isSavingRequest;
        /// <summary>
        /// When true, a spinner replaces the profile photo.
        /// </summary>
        private bool _loadingImage;
        /// <summary>
        /// Result message under the Save button; null means no save has been attempted since the
        /// page loaded.
        /// </summary>
        private string? _saveResponseText;
        /// <summary>
        /// Country list used by both country selects: Australia and New Zealand first, then every
        /// country alphabetically without repeating those two.
        /// </summary>
        private IList<Country> _countries;
        private EditContext _editContext;

        /// <summary>
        /// Order matters here. Settings and countries come first so that rendering has what it
        /// needs. The `EditContext` and event handlers are set up before data loads. The password
        /// banner is shown only after `InitializePage` finishes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var bootstrap = _bootsrapState.Bootstrap.GetItem();
            _guestProfileEditSettings = bootstrap.GuestProfileEditSettings;
            _guestPassSettings = bootstrap.GuestPassSettings;
            _enableStatistics = bootstrap.CentralizedSettings.EnableStatistics;
            _enableNewsletterSubscription = bootstrap.CentralizedSettings.EnableNewsLetterSubscription;

            // Matches the two names case-insensitively and sorts them descending, so "New Zealand"
            // comes before "Australia".
            var australianAndNewZealandCountries =
                bootstrap?.Countries
                    .Where(w => w.Name.ToLower() == "australia" || w.Name.ToLower() == "new zealand")
                    .OrderByDescending(o => o.Name)
                    .ToList();
            // Both sequences hold the same `Country` instances, so `Union` keeps the pinned pair
            // at the front and drops their later occurrences. For example {Australia, Fiji, New
            // Zealand} becomes [New Zealand, Australia, Fiji].
            _countries = australianAndNewZealandCountries!.Union(bootstrap?.Countries.OrderBy(s => s.Name)).ToList();

            // Validation runs against `_contactInfo` through this context; the same context is
            // passed to the `EditForm`.
            _editContext = new EditContext(_contactInfo);
            // Unsubscribed in `Dispose`, so the service event does not keep this page referenced
            // after it is removed.
            _userService.ProfileChanged += OnProfileChange;
            // Every field change runs `ValidateForm`, which validates the whole model.
            _editContext.OnFieldChanged += ValidateForm;

            // Running the load through the monitor lets `ActivityStatusView` show the skeleton
            // until it finishes.
            await _profileEditMonitor.RunTask(InitializePage());

            DisplayPasswordChangeMessage();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Reacts to a return from the password-change journey. It acts only when the query has
        /// `state=password_change`. Any `error` parameter, whatever its value, gives the failure
        /// banner; otherwise the success banner is shown. For example,
        /// `?state=password_change&amp;error=x` shows "Failed to change password", while a page
        /// with no `state` shows no banner.
        /// </summary>
        private void DisplayPasswordChangeMessage()
        {
            var uri = _navigationManager.ToAbsoluteUri(_navigationManager.Uri);

            if (QueryHelpers.ParseQuery(uri.Query)
                    .TryGetValue("state", out var changePaswordQuery)
                && changePaswordQuery.ToString() == "password_change")
            {
                if (QueryHelpers.ParseQuery(uri.Query)
                        .TryGetValue("error", out var error))
                {
                    _bannerService.Open(new BannerRequest()
                    {
                        BannerVariant = BannerVariant.Failed,
                        Message = _localizer["Failed to change password"]
                    });
                }
                else
                {
                    _bannerService.Open(new BannerRequest()
                    {
                        BannerVariant = BannerVariant.Success,
                        Message = _localizer["Password successfully changed"]
                    });
                }
            }
        }

        /// <summary>
        /// Awaits the profile, then the options, then the billing address, one after another, and
        /// copies them into the form. An exception from any call stops the remaining steps.
        /// </summary>
        private async Task InitializePage()
        {
            _guestProfile = await _userService.UserProfile.LazyGet();
            _guestProfileOptions = await GuestProfileApi.GetProfileOptions();
            _billingAddressInfo =
                await _billingAddressApi.GetBillingAddressInfo();
            await PopulateModel(_guestProfile, _billingAddressInfo);
        }

        /// <summary>
        /// Copies profile and billing data into the existing form model and then re-renders. When
        /// `billingAddress` is null the billing fields keep whatever they held before. With a null
        /// profile, every profile field becomes null.
        /// </summary>
        private async Task PopulateModel(SimpleGuestProfile profile, GuestBillingAddressInfo? billingAddress = null)
        {
            // Lowered before the copy and raised after it, so the photo controls depend on a
            // completed population.
            _profilePhotoLoaded = false;
            _contactInfo.FirstName = profile?.FirstName;
            _contactInfo.LastName = profile?.LastName;
            _contactInfo.ContactEmail = profile?.ContactEmail;
            _contactInfo.LoginEmail = profile?.LoginEmail;
            _contactInfo.PhoneNumber = profile?.PhoneNumber;
            _contactInfo.DateOfBirth = profile?.DateOfBirth;
            _contactInfo.AddressStreet = profile?.AddressStreet;
            _contactInfo.AddressCity = profile?.AddressCity;
            // The stored country goes through `ToTileCase` before it reaches the model property
            // that the Country select binds to.
            _contactInfo.AddressCountry = profile?.AddressCountry.ToTileCase();
            _contactInfo.AddressState = profile?.AddressState;
            _contactInfo.AddressPostcode = profile?.AddressPostcode;
            _contactInfo.Gender = profile?.Gender;
            _contactInfo.Title = profile?.Title;
            _contactInfo.ContactPreferences = profile?.ContactPreferences;
            _contactInfo.HasPublicStatistics = profile?.HasPublicStatistics;
            // The photo is kept in its own field instead of in the request model.
            _profilePhoto = profile?.Photo;
            _contactInfo.RentalHeightId = profile?.RentalDetails?.HeightId;
            _contactInfo.RentalWeightId = profile?.RentalDetails?.WeightId;
            _contactInfo.RentalAbilityId = profile?.RentalDetails?.AbilityId;
            _contactInfo.RentalPreferredActivity = profile?.RentalDetails?.PreferredActivity;
            // The billing block needs an existing address; the inner `?.` checks never see null
            // here.
            if (billingAddress != null)
            {
                _contactInfo.BillingAddressId = billingAddress.BillingAddressId;
                _contactInfo.BillingName = billingAddress?.Name;
                _contactInfo.BillingEmail = billingAddress?.Email;
                _contactInfo.BillingAddress = billingAddress?.Address;
                _contactInfo.BillingCity = billingAddress?.City;
                _contactInfo.BillingState = billingAddress?.State;
                _contactInfo.BillingCountry = billingAddress?.Country;
                _contactInfo.BillingZipcode = billingAddress?.Zipcode;
            }

            _profilePhotoLoaded = true;
            StateHasChanged();
        }

        /// <summary>
        /// Runs only when the `EditForm` finds the model valid. It clears the previous outcome and
        /// sends the profile. It then fetches the server's current billing address and updates it
        /// only if the form differs. Finally it repopulates the form from the returned profile and
        /// the current billing address. A `BadRequestException` turns into a validation message
        /// plus its listed errors.
        /// </summary>
        private async Task HandleValidSubmit()
        {
            _saveResponseText = null;
            _errorMessages = new List<ErrorMessage>();
            _isSavingRequest = true;
            // Text fields left null are sent as empty strings; dates, ids, preferences and the
            // statistics flag keep null.
            var updatedProfile = new SimpleGuestProfile()
            {
                FirstName = _contactInfo?.FirstName ?? "",
                LastName = _contactInfo?.LastName ?? "",
                ContactEmail = _contactInfo?.ContactEmail ?? "",
                PhoneNumber = _contactInfo?.PhoneNumber ?? "",
                DateOfBirth = _contactInfo?.DateOfBirth,
                AddressStreet = _contactInfo?.AddressStreet ?? "",
                AddressCity = _contactInfo?.AddressCity ?? "",
                AddressCountry = _contactInfo?.AddressCountry ?? "",
                AddressState = _contactInfo?.AddressState ?? "",
                AddressPostcode = _contactInfo?.AddressPostcode ?? "",
                Gender = _contactInfo?.Gender ?? "",
                Title = _contactInfo?.Title ?? "",
                ContactPreferences = _contactInfo?.ContactPreferences,
                HasPublicStatistics = _contactInfo?.HasPublicStatistics,
                Photo = _profilePhoto,
                RentalDetails = new SimpleGuestProfileRentalDetails()
                {
                    WeightId = _contactInfo?.RentalWeightId,
                    HeightId = _contactInfo?.RentalHeightId,
                    AbilityId = _contactInfo?.RentalAbilityId,
                    PreferredActivity = _contactInfo?.RentalPreferredActivity ?? ""
                },
                CoreGuestId = _guestProfile.CoreGuestId,
                GuestReference = _guestProfile.GuestReference
            };
            try
            {
                // The returned profile replaces `_guestProfile`, so later read-only checks use the
                // saved values.
                _guestProfile = await _userService.UpdateProfile(updatedProfile);
                // Compares against a fresh copy from the server instead of the
                // `_billingAddressInfo` cached at load.
                var currentBillingAddressInfo = await _billingAddressApi.GetBillingAddressInfo();

                // When the helper reports no change, no billing update call is made and
                // `_billingAddressInfo` stays as it was.
                if (ProfileUpdateHelper.ShouldUpdateBillingAddress(_contactInfo, currentBillingAddressInfo))
                {
                    var updateRequest = new GuestBillingAddressInfo()
                    {
                        BillingAddressId = _contactInfo?.BillingAddressId,
                        Name = _contactInfo?.BillingName,
                        Email = _contactInfo.BillingEmail,
                        Address = _contactInfo.BillingAddress,
                        City = _contactInfo.BillingCity,
                        State = _contactInfo.BillingState,
                        Zipcode = _contactInfo.BillingZipcode,
                        Country = _contactInfo.BillingCountry
                    };
                    _billingAddressInfo = await _billingAddressApi.UpdateBillingAddressInfo(updateRequest);
                }

                // Reloads the form from the server's version of the profile and from the billing
                // address.
                await PopulateModel(_guestProfile, _billingAddressInfo);
                _isSavingRequest = false;
                _saveResponseText = _localizer["Your changes have been saved successfully."];
            }
            catch (BadRequestException ex)
            {
                _isSavingRequest = false;
                _saveResponseText = _localizer["Your changes were not saved because there were validation errors."];
                // These messages are rendered one per line below the response text.
                _errorMessages = ex.ErrorResponse.Errors;
            }

            // The catch path has no re-render of its own, so this one covers both outcomes.
            StateHasChanged();
        }

        /// <summary>
        /// Sends the user through login with `/account/change-password` as the destination.
        /// </summary>
        private async void LoginBeforeChangePasswordJourney()
        {
            await _loginHelper.RedirectToLogin("/account/change-password");
        }

        /// <summary>
        /// Opens the pass activation modal without the standard dialog buttons. Only a string
        /// result is accepted: it becomes the displayed active pass code directly, without
        /// reloading the profile.
        /// </summary>
        private async Task OpenAddGuestPassModal()
        {
            await _modalService.Open(
                new ModalOptions(typeof(Shared.Components.Modals.AddGuestPassModal),
                    _localizer["Activate new pass"])
                {
                    HideDialogActions = true,
                    OnSubmitted = (webCode) =>
                    {
                        if (webCode is string)
                        {
                            _guestProfile.ActivePassCode = webCode.ToString();
                            StateHasChanged();
                        }
                    }
                });
        }


        #region ProfileFormFields

        /// <summary>
        /// Converts the id to a string so the same editability rules apply; a null id becomes null
        /// and counts as empty.
        /// </summary>
        private bool IsReadOnly(ProfileFieldEditability setting, int? value)
        {
            return IsReadOnly(setting, value?.ToString());
        }

        /// <summary>
        /// Editable gives false and Disabled gives true. ReadOnlyIfExists gives false only for a
        /// null or whitespace value, so "Smith" gives true and "  " gives false. Any other enum
        /// value falls through to true.
        /// </summary>
        private bool IsReadOnly(ProfileFieldEditability setting, string? value)
        {
            switch (setting)
            {
                case ProfileFieldEditability.Editable:
                    return false;
                case ProfileFieldEditability.Disabled:
                    return true;
                case ProfileFieldEditability.ReadOnlyIfExists:
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Reloads `_guestProfile` when the user service reports a profile change; it does not copy
        /// the data into the form model or request a re-render.
        /// </summary>
        private async void OnProfileChange(object caller, EventArgs eventArgs)
        {
            _guestProfile = await _userService.UserProfile.LazyGet();
        }

        /// <summary>
        /// Validating the whole context, not just the changed field, refreshes the messages of
        /// every field after each edit.
        /// </summary>
        private void ValidateForm(object? sender, FieldChangedEventArgs args)
        {
            _editContext.Validate();
        }

        /// <summary>
        /// Removes both handlers added in `OnInitializedAsync`.
        /// </summary>
        public void Dispose()
        {
            _userService.ProfileChanged -= OnProfileChange;
            _editContext.OnFieldChanged -= ValidateForm;
        }

        /// <summary>
        /// Does nothing without a loaded profile. Otherwise it opens the photo capture modal. When
        /// the modal returns a `FileUploadInfo`, the image is uploaded under the guest's
        /// `CoreGuestId`. The displayed photo changes only if the upload returns true. The new
        /// photo string is also sent with the next profile save.
        /// </summary>
        private async void OpenPictureModal()
        {
            if (_guestProfile is null)
            {
                return;
            }

            await _modalService.Open(
                new ModalOptions(typeof(Shared.Components.Modals.ProfilePictureModal),
                    _localizer["Capture Guest Photo"])
                {
                    HideDialogActions = true,
                    OnSubmitted = async (photo) =>
                    {
                        if (photo is FileUploadInfo imageUploadInfo)
                        {
                            if (await _userService.UploadPhoto(new GuestPhotoUploadInfo
                                {
                                    GuestId = _guestProfile.CoreGuestId!.Value,
                                    FileName = imageUploadInfo.FileName,
                                    MediaType = imageUploadInfo.ContentType,
                                    Data = imageUploadInfo.Data
                                }))
                            {
                                _profilePhoto = imageUploadInfo.Base64ToSave;
                            }

                            // Re-renders after any `FileUploadInfo` result, whether or not the
                            // upload succeeded.
                            StateHasChanged();
                        }
                    }
                });
        }

        #endregion

        #region ProfileOptionsHelpers

        /// <summary>
        /// Returns the options stored under `key` sorted by `DisplayOrder`. A missing key or
        /// missing options give an empty list, so the select shows only its placeholder and blank
        /// entry.
        /// </summary>
        private List<ProfileOption> GetProfileOptionsByKey(string key)
        {
            if (_guestProfileOptions?.ProfileOptions != null && _guestProfileOptions.ProfileOptions.TryGetValue(key, out var options))
            {
                return options.OrderBy(o => o.DisplayOrder).ToList();
            }
            
            return new List<ProfileOption>();
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Draws the SEO scope, the localized page title and a panel. The panel holds
        /// `ActivityStatusView`, which gets the monitor together with the skeleton and form
        /// fragments. Sequence numbers are fixed literals so Blazor's diff can match frames between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SEORenderer>(0);
            builder.AddAttribute(1, "Scope", "Profile");
            builder.CloseComponent();

            builder.OpenComponent<EvberelTitle>(2);
            builder.AddAttribute(3, "ChildContent", Localized("Account"));
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "bg-white panel p-4");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "container");
            builder.OpenComponent<ActivityStatusView>(8);
            builder.AddAttribute(9, "Monitor", (StateManagement.IStateMonitor)_profileEditMonitor);
            builder.AddAttribute(10, "Initializing", (RenderFragment)BuildLoadingSkeleton);
            builder.AddAttribute(11, "Loaded", (RenderFragment)BuildLoadedContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Placeholder layout while loading: a left column of three rows of two 30vw bars plus one
        /// more bar, and a right column with a 240px square and two full-width bars. Sequence
        /// numbers repeat on each loop pass, which Blazor accepts for frames from the same source
        /// position.
        /// </summary>
        private void BuildLoadingSkeleton(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row w-100 justify-content-between gap-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column gap-4");
            for (var row = 0; row < 3; row++)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "d-flex flex-row gap-3");
                AddSkeleton(builder, 6, "30vw", "50px");
                AddSkeleton(builder, 7, "30vw", "50px");
                builder.CloseElement();
            }

            AddSkeleton(builder, 8, "30vw", "50px");
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex flex-column gap-4");
            AddSkeleton(builder, 11, "240px", "240px");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-column gap-2");
            AddSkeleton(builder, 14, "100%", "50px");
            AddSkeleton(builder, 15, "100%", "50px");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The region gives the skeleton its own sequence numbering from 0, so callers only supply
        /// one outer number.
        /// </summary>
        private static void AddSkeleton(RenderTreeBuilder builder, int sequence, string width, string height)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Skeleton>(0);
            builder.AddAttribute(1, "Width", width);
            builder.AddAttribute(2, "Height", height);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders nothing until both the profile and the edit settings exist. The form's child
        /// content ignores the `EditContext` argument and always uses `BuildProfileForm`, which
        /// reads `_editContext` through the bound fields.
        /// </summary>
        private void BuildLoadedContent(RenderTreeBuilder builder)
        {
            if (_guestProfile is null || _guestProfileEditSettings is null)
            {
                return;
            }

            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            // `HandleValidSubmit` is called only when validation of `_editContext` passes.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildProfileForm));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the whole form in sections. The left column holds personal details; the right
        /// column holds login, pass and photo. Below them come rental information, contact address,
        /// billing address, and the Save button with its results. `DataAnnotationsValidator`
        /// applies the model's data annotations to the shared `EditContext`.
        /// </summary>
        private void BuildProfileForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row mb-4");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-lg-8 mb-sm-4");
            AddHeading(builder, 5, "Personal Details");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            // Read-only checks use the saved server value in `_guestProfile`, so under
            // ReadOnlyIfExists a field stays editable until a value has been saved.
            AddTextInput(builder, 8, "col-md-6", "First Name", _contactInfo.FirstName,
                value => _contactInfo.FirstName = value, () => _contactInfo.FirstName,
                IsReadOnly(_guestProfileEditSettings.FirstName, _guestProfile?.FirstName));
            AddTextInput(builder, 9, "col-md-6", "Last Name", _contactInfo.LastName,
                value => _contactInfo.LastName = value, () => _contactInfo.LastName,
                IsReadOnly(_guestProfileEditSettings.LastName, _guestProfile?.LastName));
            // Gender uses `DisplayName` as both the option value and its text, so the stored
            // string equals the visible label.
            AddSelectInput<string>(builder, 10, "col-md-6", "Gender", _contactInfo.Gender,
                value => _contactInfo.Gender = value, () => _contactInfo.Gender,
                optionsBuilder =>
                {
                    if (_guestProfileOptions != null)
                    {
                        AddOptions(optionsBuilder, "Gender", _guestProfileOptions.GenderOptions,
                            gender => gender.DisplayName, gender => gender.DisplayName);
                    }
                },
                IsReadOnly(_guestProfileEditSettings.Gender, _guestProfile?.Gender));

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-md-6");
            builder.OpenComponent<DateInputCulture>(13);
            builder.AddAttribute(14, "DisplayName", _localizer["Date of Birth"].Value);
            builder.AddAttribute(15, "class", "input--border");
            builder.AddAttribute(16, "ValidateFor", (Expression<Func<DateTime?>>)(() => _contactInfo.DateOfBirth));
            // The saved date is converted with the short date format `"d"`. Any non-null date
            // gives a non-blank string, so under ReadOnlyIfExists the field locks once a birth
            // date is saved.
            builder.AddAttribute(17, "Readonly",
                IsReadOnly(_guestProfileEditSettings.DateOfBirth, _guestProfile?.DateOfBirth?.ToString("d")));
            builder.AddAttribute(18, "Value", _contactInfo.DateOfBirth);
            builder.AddAttribute(19, "ValueChanged",
                EventCallback.Factory.Create<DateTime?>(this, value => _contactInfo.DateOfBirth = value));
            builder.AddAttribute(20, "ValueExpression", (Expression<Func<DateTime?>>)(() => _contactInfo.DateOfBirth));
            builder.CloseComponent();
            builder.CloseElement();

            AddTextInput(builder, 21, "col-md-6", "Contact Email", _contactInfo.ContactEmail,
                value => _contactInfo.ContactEmail = value, () => _contactInfo.ContactEmail,
                IsReadOnly(_guestProfileEditSettings.ContactEmail, _guestProfile?.ContactEmail));
            AddTextInput(builder, 22, "col-md-6", "Phone Number", _contactInfo.PhoneNumber,
                value => _contactInfo.PhoneNumber = value, () => _contactInfo.PhoneNumber,
                IsReadOnly(_guestProfileEditSettings.PhoneNumber, _guestProfile?.PhoneNumber));
            // A null preference is shown as off through `GetValueOrDefault`; toggling it writes
            // true or false.
            if (_enableNewsletterSubscription)
            {
                AddToggle(builder, 23,
                    "Would you like to opt into receiving updates and promotional offers from us",
                    _contactInfo.ContactPreferences.GetValueOrDefault(),
                    b => _contactInfo.ContactPreferences = b);
            }

            if (_enableStatistics)
            {
                AddToggle(builder, 24, "Would you like to share your statistics?",
                    _contactInfo.HasPublicStatistics.GetValueOrDefault(),
                    b => _contactInfo.HasPublicStatistics = b);
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "col-lg-4");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row");

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col-12 mb-sm-5 mb-4");
            AddHeading(builder, 31, "Login Details");
            // Login email is always read-only. It has no column wrapper and passes the flag that
            // shows a validation message only when one exists.
            AddTextInput(builder, 32, null, "Login Email", _contactInfo.LoginEmail,
                value => _contactInfo.LoginEmail = value, () => _contactInfo.LoginEmail,
                true, true);
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-12 mb-sm-5 mb-4");
            AddHeading(builder, 35, "Active Pass");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "d-flex flex-row align-items-center");
            builder.AddMarkupContent(38, "<i class=\"bi bi-credit-card-2-front me-2 h4 mb-0\"></i>");
            builder.OpenComponent<Text>(39);
            builder.AddAttribute(40, "Typography", Typography.H5);
            builder.AddAttribute(41, "DisableMargin", true);
            builder.AddAttribute(42, "class", "align-self-center");
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(passBuilder =>
            {
                passBuilder.OpenElement(0, "b");
                // Shows the active pass code, or a localized notice when it is null or empty; the
                // pass modal can change it without reloading.
                passBuilder.AddContent(1, !string.IsNullOrEmpty(_guestProfile?.ActivePassCode)
                    ? _guestProfile?.ActivePassCode
                    : _localizer["You do not have an Active Pass."].Value);
                passBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            // The add-pass button appears only when the bootstrap guest pass settings allow
            // self-assignment.
            if (_guestPassSettings.AllowSelfAssignPass)
            {
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "flex-grow-0 mt-2");
                builder.OpenComponent<Button>(46);
                builder.AddAttribute(47, "Size", ButtonSize.Small);
                builder.AddAttribute(48, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, OpenAddGuestPassModal));
                builder.AddAttribute(49, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(0, "<i class=\"bi bi-plus-lg\"></i>\r\n");
                    buttonBuilder.AddContent(1, _localizer["Add new pass"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-12");
            AddHeading(builder, 52, "Profile Photo");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class",
                "d-flex flex-column flex-xl-row justify-content-center justify-content-xl-start align-items-center gap-2");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "d-flex justify-content-center align-content-center mb-2");
            if (!_loadingImage)
            {
                builder.OpenComponent<ProfilePhoto>(57);
                builder.AddAttribute(58, "Image", _profilePhoto);
                builder.AddAttribute(59, "Size", ProfilePhoto.ImageSize.Large);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<BubbleSpinner>(60);
                builder.AddAttribute(61, "Size", BubbleSpinner.SpinnerSize.Medium);
                builder.AddAttribute(62, "ColorClass", "bg-evberel-dark");
                builder.CloseComponent();
            }

            builder.CloseElement();
            // The photo controls wait for `PopulateModel` to finish. With no photo, the upload
            // button appears under Editable or ReadOnlyIfExists. With a photo, it appears only
            // under Editable. Any other case with a photo shows the Guest Services notice instead,
            // and Disabled with no photo shows nothing.
            if (_profilePhotoLoaded)
            {
                if (string.IsNullOrWhiteSpace(_profilePhoto))
                {
                    if (_guestProfileEditSettings.Photo == ProfileFieldEditability.ReadOnlyIfExists
                        || _guestProfileEditSettings.Photo == ProfileFieldEditability.Editable)
                    {
                        AddUploadPhotoButton(builder, 63);
                    }
                }
                else if (_guestProfileEditSettings.Photo == ProfileFieldEditability.Editable)
                {
                    // Each upload button call site has its own sequence number (63, 64) so the
                    // diff keeps them apart.
                    AddUploadPhotoButton(builder, 64);
                }
                else
                {
                    builder.OpenElement(65, "div");
                    builder.AddAttribute(66, "class", "ps-xs-0 ps-2 pt-2 d-flex flex-column align-self-md-center");
                    builder.OpenElement(67, "div");
                    builder.AddAttribute(68, "class", "ps-xs-0 ps-2 mb-2 text-wrap");
                    builder.AddContent(69,
                        _localizer["This is your current photo, please visit Guest Services if you want to update it."].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            // These five closes end the photo row, the photo column, the right column's row, the
            // `col-lg-4` column and the outer `row mb-4`.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "row");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-12");
            AddHeading(builder, 74, "Rental Information", "mt-4");
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "row");
            // Height and Weight bind option `Id` values into nullable ints and show `Description`
            // as the option text.
            AddSelectInput<int?>(builder, 77, "col-md-6 col-lg-4", "Height", _contactInfo.RentalHeightId,
                value => _contactInfo.RentalHeightId = value, () => _contactInfo.RentalHeightId,
                optionsBuilder => AddOptions(optionsBuilder, "Height", GetProfileOptionsByKey("Heights"),
                    heightOption => heightOption.Id, heightOption => heightOption.Description),
                IsReadOnly(_guestProfileEditSettings.Height, _guestProfile?.RentalDetails?.HeightId));
            AddSelectInput<int?>(builder, 78, "col-md-6 col-lg-4", "Weight", _contactInfo.RentalWeightId,
                value => _contactInfo.RentalWeightId = value, () => _contactInfo.RentalWeightId,
                optionsBuilder => AddOptions(optionsBuilder, "Weight", GetProfileOptionsByKey("Weights"),
                    weightOption => weightOption.Id, weightOption => weightOption.Description),
                IsReadOnly(_guestProfileEditSettings.Weight, _guestProfile?.RentalDetails?.WeightId));
            // Ability also has a null check on the options, but `GetProfileOptionsByKey` already
            // returns an empty list when options are missing.
            AddSelectInput<int?>(builder, 79, "col-md-6 col-lg-4", "Ability", _contactInfo.RentalAbilityId,
                value => _contactInfo.RentalAbilityId = value, () => _contactInfo.RentalAbilityId,
                optionsBuilder =>
                {
                    if (_guestProfileOptions != null)
                    {
                        AddOptions(optionsBuilder, "Ability", GetProfileOptionsByKey("Abilities"),
                            abilityOption => abilityOption.Id, abilityOption => abilityOption.Description);
                    }
                },
                IsReadOnly(_guestProfileEditSettings.Ability, _guestProfile?.RentalDetails?.AbilityId));
            // Preferred Activity stores the option `Description` string itself, not an id.
            AddSelectInput<string>(builder, 80, "col-md-6 col-lg-4", "Preferred Activity",
                _contactInfo.RentalPreferredActivity,
                value => _contactInfo.RentalPreferredActivity = value, () => _contactInfo.RentalPreferredActivity,
                optionsBuilder => AddOptions(optionsBuilder, "Activity", GetProfileOptionsByKey("Activities"),
                    activityOption => activityOption.Description, activityOption => activityOption.Description),
                IsReadOnly(_guestProfileEditSettings.Activity, _guestProfile?.RentalDetails?.PreferredActivity));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "row");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "col-12");
            AddHeading(builder, 85, "Contact Address", "mt-4");
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "row");
            AddTextInput(builder, 88, "col-12 col-md-6 col-lg-4", "Street", _contactInfo.AddressStreet,
                value => _contactInfo.AddressStreet = value, () => _contactInfo.AddressStreet,
                IsReadOnly(_guestProfileEditSettings.Street, _guestProfile?.AddressStreet));
            AddTextInput(builder, 89, "col-md-6 col-lg-4", "City", _contactInfo.AddressCity,
                value => _contactInfo.AddressCity = value, () => _contactInfo.AddressCity,
                IsReadOnly(_guestProfileEditSettings.City, _guestProfile?.AddressCity));
            AddTextInput(builder, 90, "col-md-6 col-lg-4", "Region/State", _contactInfo.AddressState,
                value => _contactInfo.AddressState = value, () => _contactInfo.AddressState,
                IsReadOnly(_guestProfileEditSettings.RegionOrState, _guestProfile?.AddressState));
            // The contact Country select is required, and its read-only result is passed as the
            // select's `Disabled` value. Its placeholder key is "None".
            AddSelectInput<string>(builder, 91, "col-md-6 col-lg-4", "Country", _contactInfo.AddressCountry,
                value => _contactInfo.AddressCountry = value, () => _contactInfo.AddressCountry,
                optionsBuilder => AddOptions(optionsBuilder, "None", _countries,
                    countryItem => countryItem.Name, countryItem => countryItem.Name),
                IsReadOnly(_guestProfileEditSettings.Country, _guestProfile?.AddressCountry),
                true);
            AddTextInput(builder, 92, "col-md-6 col-lg-4", "Postcode/ZIP Code", _contactInfo.AddressPostcode,
                value => _contactInfo.AddressPostcode = value, () => _contactInfo.AddressPostcode,
                IsReadOnly(_guestProfileEditSettings.Postcode, _guestProfile?.AddressPostcode));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "row");
            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "col-12");
            AddHeading(builder, 97, "Billing Address", "mt-4");
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", "row ");
            // Billing inputs pass no read-only value, so no `Readonly` attribute is added and the
            // billing fields are not limited by the edit settings.
            AddTextInput(builder, 100, "col-12 col-md-6 col-lg-4", "Contact Name", _contactInfo.BillingName,
                value => _contactInfo.BillingName = value, () => _contactInfo.BillingName);
            AddTextInput(builder, 101, "col-12 col-md-6 col-lg-4", "Contact Email", _contactInfo.BillingEmail,
                value => _contactInfo.BillingEmail = value, () => _contactInfo.BillingEmail);
            AddTextInput(builder, 102, "col-12 col-md-6 col-lg-4", "Street", _contactInfo.BillingAddress,
                value => _contactInfo.BillingAddress = value, () => _contactInfo.BillingAddress);
            AddTextInput(builder, 103, "col-md-6 col-lg-4", "City", _contactInfo.BillingCity,
                value => _contactInfo.BillingCity = value, () => _contactInfo.BillingCity);
            AddTextInput(builder, 104, "col-md-6 col-lg-4", "Region/State", _contactInfo.BillingState,
                value => _contactInfo.BillingState = value, () => _contactInfo.BillingState);
            // Unlike the contact country, the billing country is neither required nor disabled.
            AddSelectInput<string>(builder, 105, "col-12 col-md-6 col-lg-4", "Country", _contactInfo.BillingCountry,
                value => _contactInfo.BillingCountry = value, () => _contactInfo.BillingCountry,
                optionsBuilder => AddOptions(optionsBuilder, "None", _countries,
                    countryItem => countryItem.Name, countryItem => countryItem.Name));
            AddTextInput(builder, 106, "col-md-6 col-lg-4", "Postcode/ZIP Code", _contactInfo.BillingZipcode,
                value => _contactInfo.BillingZipcode = value, () => _contactInfo.BillingZipcode);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "class", "row");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "col-12");
            builder.AddMarkupContent(111, "<hr>");
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "d-flex flex-column align-items-center mt-4");
            builder.OpenComponent<Button>(114);
            builder.AddAttribute(115, "Type", ButtonType.Submit);
            builder.AddAttribute(116, "Variant", Variant.Primary);
            builder.AddAttribute(117, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenElement(0, "div");
                buttonBuilder.AddAttribute(1, "class", "d-flex flex-row align-items-center");
                buttonBuilder.OpenElement(2, "span");
                buttonBuilder.AddContent(3, _localizer["Save Changes"].Value);
                buttonBuilder.CloseElement();
                // A spinner follows the label while a save is in progress.
                if (_isSavingRequest)
                {
                    buttonBuilder.OpenElement(4, "div");
                    buttonBuilder.AddAttribute(5, "class", "flex-column ps-1");
                    buttonBuilder.OpenComponent<BubbleSpinner>(6);
                    buttonBuilder.AddAttribute(7, "Size", BubbleSpinner.SpinnerSize.Small);
                    buttonBuilder.AddAttribute(8, "ColorClass", "bg-white");
                    buttonBuilder.CloseComponent();
                    buttonBuilder.CloseElement();
                }

                buttonBuilder.CloseElement();
            }));
            builder.CloseComponent();
            // Appears after a submit. The success style is applied only when the error list is
            // empty, and each server error `Message` is listed on its own line after the response
            // text.
            if (_saveResponseText != null)
            {
                builder.OpenComponent<Text>(118);
                builder.AddAttribute(119, "Typography", Typography.Body1);
                builder.AddAttribute(120, "class", "mt-3 " + (!_errorMessages.Any() ? "evberel-text--success" : ""));
                builder.AddAttribute(121, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, _saveResponseText)));
                builder.CloseComponent();
                foreach (var error in _errorMessages)
                {
                    builder.OpenComponent<Text>(122);
                    builder.AddAttribute(123, "Typography", Typography.Body1);
                    builder.AddAttribute(124, "class", "evberel-text--error mt-2");
                    builder.AddAttribute(125, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, error.Message)));
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The lookup runs when the fragment renders, so the text follows the localizer's current
        /// culture.
        /// </summary>
        private RenderFragment Localized(string key)
        {
            return builder => builder.AddContent(0, _localizer[key].Value);
        }

        /// <summary>
        /// Wraps the heading in a region so its inner sequence numbers start at 0. The CSS class
        /// attribute is added only when one is given.
        /// </summary>
        private void AddHeading(RenderTreeBuilder builder, int sequence, string key, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Text>(0);
            builder.AddAttribute(1, "Typography", Typography.H4);
            if (cssClass != null)
            {
                builder.AddAttribute(2, "class", cssClass);
            }

            builder.AddAttribute(3, "ChildContent", Localized(key));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens and closes the column `div` under the same check, so a null `columnClass` renders
        /// the input unwrapped. `Readonly` is set only when a value is supplied. The localized
        /// label is used for both `Name` and `DisplayName`. The same expression drives
        /// `ValidateFor` and `ValueExpression`, so validation messages match the bound property.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string? columnClass, string label,
            string? value, Action<string> setValue, Expression<Func<string>> field, bool? readOnly = null,
            bool onlyShowValidationMessageIfExists = false)
        {
            builder.OpenRegion(sequence);
            if (columnClass != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", columnClass);
            }

            builder.OpenComponent<TextInput>(2);
            builder.AddAttribute(3, "Name", _localizer[label].Value);
            builder.AddAttribute(4, "DisplayName", _localizer[label].Value);
            builder.AddAttribute(5, "class", "input--border");
            if (readOnly.HasValue)
            {
                builder.AddAttribute(6, "Readonly", readOnly.Value);
            }

            builder.AddAttribute(7, "ValidateFor", field);
            if (onlyShowValidationMessageIfExists)
            {
                builder.AddAttribute(8, "OnlyShowValidationMessageIfExists", true);
            }

            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(11, "ValueExpression", field);
            builder.CloseComponent();
            if (columnClass != null)
            {
                builder.CloseElement();
            }

            builder.CloseRegion();
        }

        /// <summary>
        /// Generic over the bound type, so the same helper serves string and `int?` selects.
        /// Callers pass their read-only result as `disabled`; when it is null the `Disabled`
        /// attribute is left out. `required` adds `Required=true`.
        /// </summary>
        private void AddSelectInput<TValue>(RenderTreeBuilder builder, int sequence, string columnClass, string label,
            TValue value, Action<TValue> setValue, Expression<Func<TValue>> field, RenderFragment options,
            bool? disabled = null, bool required = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenComponent<SelectInput<TValue>>(2);
            builder.AddAttribute(3, "Name", _localizer[label].Value);
            builder.AddAttribute(4, "DisplayName", _localizer[label].Value);
            if (required)
            {
                builder.AddAttribute(5, "Required", true);
            }

            if (disabled.HasValue)
            {
                builder.AddAttribute(6, "Disabled", disabled.Value);
            }

            builder.AddAttribute(7, "class", "input--border");
            builder.AddAttribute(8, "ValidateFor", field);
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(11, "ValueExpression", field);
            builder.AddAttribute(12, "ChildContent", options);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a hidden, disabled, preselected placeholder with an empty value, then an empty
        /// option, then one `SelectInputOption` for each item. `valueOf` gives the bound value and
        /// `textOf` the label. With null items only the first two are rendered, and with an empty
        /// list the result is the same.
        /// </summary>
        private void AddOptions<TItem, TOption>(RenderTreeBuilder builder, string placeholder,
            IEnumerable<TItem>? items, Func<TItem, TOption> valueOf, Func<TItem, string> textOf)
        {
            builder.OpenElement(0, "option");
            builder.AddAttribute(1, "disabled");
            builder.AddAttribute(2, "hidden");
            builder.AddAttribute(3, "selected");
            builder.AddAttribute(4, "value");
            builder.AddContent(5, _localizer[placeholder].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "<option></option>");
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                builder.OpenComponent<SelectInputOption<TOption>>(7);
                builder.AddAttribute(8, "Value", valueOf(item));
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(optionBuilder => optionBuilder.AddContent(0, textOf(item))));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Renders a localized label beside a `Toggle`. `Checked` shows the current value and
        /// `CheckedChanged` writes the new one through `setChecked`.
        /// </summary>
        private void AddToggle(RenderTreeBuilder builder, int sequence, string label, bool isChecked, Action<bool> setChecked)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-6 mb-sm-4 d-flex align-items-center justify-content-between");
            builder.OpenComponent<Text>(2);
            builder.AddAttribute(3, "DisableMargin", true);
            builder.AddAttribute(4, "Typography", Typography.Body2);
            builder.AddAttribute(5, "Class", "");
            builder.AddAttribute(6, "ChildContent", Localized(label));
            builder.CloseComponent();
            builder.OpenComponent<Toggle>(7);
            builder.AddAttribute(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
            builder.AddAttribute(9, "Checked", isChecked);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The region lets the two call sites supply different outer sequence numbers while the
        /// button inside keeps 0–3. The button opens `OpenPictureModal`.
        /// </summary>
        private void AddUploadPhotoButton(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Button>(0);
            builder.AddAttribute(1, "Size", ButtonSize.Small);
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenPictureModal));
            builder.AddAttribute(3, "ChildContent", Localized("Upload Photo"));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

    }
}
