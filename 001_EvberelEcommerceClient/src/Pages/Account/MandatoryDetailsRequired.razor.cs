/*
 * Renders a signed-in user's "additional details" form and saves it back to their profile. On
 * initialization, InitializePage runs through _profileEditMonitor, so the view shows a loader
 * until registration settings, countries, gender options, profile validity and name claims are
 * loaded into _contactInfo. The form appears only when the profile-validity check reports missing
 * mandatory details; otherwise a "all required fields filled" message is shown. Each field is
 * hidden, optional or required according to FieldVisibility values in the bootstrap registration
 * settings. A valid submit sends the edited values to UserService.UpdateProfile, reports the
 * outcome through the banner service, and navigates to the cart or home page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Exceptions;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.IdentityModel.Tokens.Jwt;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Evberel.Core.Constants;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components;
using TraderX.Core.Shared.Client.StateManagement;
using TraderX.Core.SEOModule.Shared.Client;
using TraderX.Core.SEOModule.Shared.Helpers;
using Evberel.Ecommerce.ViewModel.Shared;
using ErrorMessage = Evberel.Ecommerce.ViewModel.Shared.Exceptions.ErrorMessage;

namespace Evberel.Ecommerce.Client.Pages.Account;
/// <summary>
/// Page component that builds its render tree by hand; every state field below is read by the
/// render methods, so a change to one needs a re-render to become visible.
/// </summary>
[Route("/additionaldetails")]
[Layout(typeof(ProfileCreationLayout))]
[SEOHint("MandatoryDetailsRequired")]

public class MandatoryDetailsRequired : ComponentBase
{
    /// <summary>
    /// Value-less attribute added to every element this component renders; the same literal is
    /// embedded in the raw markup strings below, so changing it here alone would make those
    /// elements diverge from the rest.
    /// </summary>
    private const string ScopeAttribute = "b-j58uytzp0i";

    [Inject] private IBootstrapState _bootstrapState { get; set; }

    [Inject] private IEvberelState _evberelState { get; set; }

    [Inject] private IEvberelBannerService _bannerService { get; set; }

    [Inject] private AuthenticationStateProvider _authenticationStateProvider { get; set; }

    [Inject] private IStringLocalizer<MandatoryDetailsRequired> _localizer { get; set; }

    [Inject] private NavigationManager _navigationManager { get; set; }

    [Inject] private UserService _userService { get; set; }

    [Inject] private IGuestProfileApi _guestProfileApi { get; set; }

    /// <summary>
    /// Stays null until a save attempt finishes with a success or validation result; while null,
    /// the form renders neither the response text nor the error list.
    /// </summary>
    private string _saveResponseText { get; set; }

    private string _displayName { get; set; }

    private GuestProfileOptionsInfo _guestProfileOptions { get; set; }

    /// <summary>
    /// Filled only from a BadRequestException's error response and reset at the start of each
    /// submit.
    /// </summary>
    private List<ErrorMessage> _errorMessages { get; set; } = new();

    /// <summary>
    /// True only while UpdateProfile is awaited; drives the spinner inside the submit button.
    /// </summary>
    private bool _isSavingRequest;

    /// <summary>
    /// Form model: prefilled from the profile and claims, carries the mandatory flags set by
    /// SetMandatoryFields, and is copied into a new request on submit.
    /// </summary>
    private UpdateContactInformationRequest _contactInfo = new();

    private UserRegistrationSettings _userFormSettings { get; set; } = new();

    /// <summary>
    /// Holds Australia and New Zealand first, followed by the remaining countries in alphabetical
    /// order.
    /// </summary>
    private IList<Country> _countries;

    /// <summary>
    /// Set once the loaded profile already has a date of birth, so an existing birth date cannot be
    /// edited here.
    /// </summary>
    private bool _isDateOfBirthReadOnly;

    /// <summary>
    /// Defaults to false, so the "all required fields filled" message is what renders unless
    /// CheckIfGuestValidity reports missing details.
    /// </summary>
    private bool _mandatoryDetailsRequired { get; set; } = false;

    /// <summary>
    /// Passed to ActivityStatusView, which shows its Initializing content while the monitored task
    /// runs and its Loaded content afterwards.
    /// </summary>
    private readonly ActivityMonitor _profileEditMonitor = new();

    /// <summary>
    /// Sequence numbers passed to the builder are fixed literals per source position, which
    /// Blazor's diffing relies on; reusing or reordering them can make updates apply to the wrong
    /// frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SEORenderer>(0);
        builder.AddAttribute(1, "Scope", "MandatoryDetailsRequired");
        builder.CloseComponent();

        builder.OpenComponent<EvberelTitle>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(title => title.AddContent(4, _localizer["Additional Details"].Value)));
        builder.CloseComponent();

        // Auth-gated content: anonymous users get a sign-in prompt, users still being authorized
        // get a placeholder, and authorized users get the monitored details view.
        builder.OpenComponent<AuthorizeView>(5);
        builder.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
        {
            notAuthorized.OpenElement(7, "div");
            notAuthorized.AddAttribute(8, "class", "d-flex flex-grow-1 justify-content-center");
            notAuthorized.AddAttribute(9, ScopeAttribute);
            notAuthorized.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.ErrorMessage>(10);
            notAuthorized.AddAttribute(11, "ErrorDialog", _localizer["You are not logged in"].Value);
            notAuthorized.AddAttribute(12, "Link", PageRoutes.AuthenticationLogin);
            notAuthorized.AddAttribute(13, "ButtonText", _localizer["Sign In"].Value);
            notAuthorized.AddAttribute(14, "ErrorImage", "/empty/undraw_lost_online_re_upmy.svg");
            notAuthorized.CloseComponent();
            notAuthorized.CloseElement();
        }));
        // Placeholder-glow markup shown while the authentication state is still resolving.
        builder.AddAttribute(15, "Authorizing", (RenderFragment)(authorizing =>
            authorizing.AddMarkupContent(16, "<div class=\"d-flex text-white flex-column placeholder-glow\" b-j58uytzp0i><span class=\"placeholder rounded-pill \" style=\"width: 50px;\" b-j58uytzp0i></span></div>")));
        builder.AddAttribute(17, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
        {
            authorized.OpenComponent<ActivityStatusView>(18);
            authorized.AddAttribute(19, "Monitor", _profileEditMonitor);
            authorized.AddAttribute(20, "Initializing", (RenderFragment)(initializing =>
            {
                initializing.OpenComponent<Loader>(21);
                initializing.AddAttribute(22, "Message", _localizer["We're loading your details."].Value);
                initializing.CloseComponent();
            }));
            // Page content is rendered only after InitializePage has completed inside the monitor.
            authorized.AddAttribute(23, "Loaded", (RenderFragment)RenderDetails);
            authorized.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Chooses between the details form and a completion message based on
    /// _mandatoryDetailsRequired.
    /// </summary>
    private void RenderDetails(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container");
        builder.AddAttribute(2, ScopeAttribute);

        // Greeting and edit form appear only when the validity check found missing mandatory
        // details.
        if (_mandatoryDetailsRequired)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "mt-4 w-100");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenComponent<Text>(6);
            builder.AddAttribute(7, "Typography", Typography.H5);
            builder.AddAttribute(8, "Class", "text--no-margin");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(welcome =>
            {
                welcome.AddContent(10, _localizer["Welcome,"].Value);
                welcome.AddContent(11, " ");
                welcome.AddContent(12, _displayName);
            }));
            builder.CloseComponent();
            builder.OpenComponent<Text>(13);
            builder.AddAttribute(14, "Typography", Typography.Body1);
            builder.AddAttribute(15, "Class", "mb-2");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(info => info.AddContent(17, _localizer["We need a little more information"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            // Invalid submits never reach HandleValidSubmit; they only raise the generic "required
            // fields" danger banner.
            builder.OpenComponent<BootstrapEditForm>(18);
            builder.AddAttribute(19, "Model", _contactInfo);
            builder.AddAttribute(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddAttribute(21, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, (Action<EditContext>)(_ => UpdateProfileDetailsBanner())));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)RenderDetailsForm);
            builder.CloseComponent();
        }
        else
        {
            // Shown when no details are missing; its button links to the site root.
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "d-flex flex-grow-1 justify-content-center");
            builder.AddAttribute(25, ScopeAttribute);
            builder.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.ErrorMessage>(26);
            builder.AddAttribute(27, "ErrorDialog", _localizer["All required fields have been filled out."].Value);
            builder.AddAttribute(28, "Link", "/");
            builder.AddAttribute(29, "ButtonText", _localizer["Go Back"].Value);
            builder.AddAttribute(30, "ErrorImage", "/empty/undraw_form.svg");
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Emits one input per registration field whose visibility is not Hidden, passing Required only
    /// when the setting is Mandatory, then the submit button and save feedback.
    /// </summary>
    private void RenderDetailsForm(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mand-details__body p-3 my-4");
        builder.AddAttribute(2, ScopeAttribute);

        if (_userFormSettings.GenderMandatory != FieldVisibility.Hidden)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-md-6");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenComponent<SelectInput<string>>(6);
            builder.AddAttribute(7, "DisplayName", _localizer["Gender"].Value);
            // ValidateFor and ValueExpression point at the same property, so validation messages
            // attach to the field being edited.
            builder.AddAttribute(8, "ValidateFor", (Expression<Func<string>>)(() => _contactInfo.Gender));
            builder.AddAttribute(9, "Required", _userFormSettings.GenderMandatory == FieldVisibility.Mandatory);
            builder.AddAttribute(10, "Value", _contactInfo.Gender);
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => _contactInfo.Gender = value)));
            builder.AddAttribute(12, "ValueExpression", (Expression<Func<string>>)(() => _contactInfo.Gender));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(options =>
            {
                // Gender options come from the profile options API; while they are null the select
                // renders with no options.
                if (_guestProfileOptions != null)
                {
                    // Empty hidden option is selected by default, so a blank gender shows no
                    // choice rather than the first real one.
                    options.AddMarkupContent(14, "<option hidden disabled selected b-j58uytzp0i></option>");
                    foreach (var gender in _guestProfileOptions.GenderOptions)
                    {
                        options.OpenComponent<SelectInputOption<string>>(15);
                        // The option's display name is also its value, so _contactInfo.Gender
                        // stores the display text.
                        options.AddAttribute(16, "Value", gender.DisplayName);
                        options.AddAttribute(17, "ChildContent", (RenderFragment)(option => option.AddContent(18, gender.DisplayName)));
                        options.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (_userFormSettings.DateOfBirthMandatory != FieldVisibility.Hidden)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-md-6");
            builder.AddAttribute(21, ScopeAttribute);
            builder.OpenComponent<DateInputCulture>(22);
            // Read-only once the profile already has a birth date; see LoadExistingGuestDetails.
            builder.AddAttribute(23, "Readonly", _isDateOfBirthReadOnly);
            builder.AddAttribute(24, "DisplayName", _localizer["Date of Birth"].Value);
            builder.AddAttribute(25, "Required", _userFormSettings.DateOfBirthMandatory == FieldVisibility.Mandatory);
            builder.AddAttribute(26, "ValidateFor", (Expression<Func<DateTime?>>)(() => _contactInfo.DateOfBirth));
            // Today's date is passed as the upper bound, so a birth date later than today is out
            // of range.
            builder.AddAttribute(27, "MaxDate", (DateTime?)DateTime.Today);
            builder.AddAttribute(28, "Value", _contactInfo.DateOfBirth);
            builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, (Action<DateTime?>)(value => _contactInfo.DateOfBirth = value)));
            builder.AddAttribute(30, "ValueExpression", (Expression<Func<DateTime?>>)(() => _contactInfo.DateOfBirth));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The plain text fields share RenderTextField, each given its own sequence number that
        // becomes a region.
        if (_userFormSettings.EmailMandatory != FieldVisibility.Hidden)
            RenderTextField(builder, 31, _localizer["Contact Email"].Value, _userFormSettings.EmailMandatory,
                () => _contactInfo.ContactEmail, _contactInfo.ContactEmail, value => _contactInfo.ContactEmail = value);

        if (_userFormSettings.PhoneNumberMandatory != FieldVisibility.Hidden)
            RenderTextField(builder, 32, _localizer["Phone Number"].Value, _userFormSettings.PhoneNumberMandatory,
                () => _contactInfo.PhoneNumber, _contactInfo.PhoneNumber, value => _contactInfo.PhoneNumber = value);

        if (_userFormSettings.StreetAddressMandatory != FieldVisibility.Hidden)
            RenderTextField(builder, 33, _localizer["Street Address"].Value, _userFormSettings.StreetAddressMandatory,
                () => _contactInfo.AddressStreet, _contactInfo.AddressStreet, value => _contactInfo.AddressStreet = value);

        if (_userFormSettings.CityMandatory != FieldVisibility.Hidden)
            RenderTextField(builder, 34, _localizer["City"].Value, _userFormSettings.CityMandatory,
                () => _contactInfo.AddressCity, _contactInfo.AddressCity, value => _contactInfo.AddressCity = value);

        if (_userFormSettings.PostCodeMandatory != FieldVisibility.Hidden)
            RenderTextField(builder, 35, _localizer["Postcode"].Value, _userFormSettings.PostCodeMandatory,
                () => _contactInfo.AddressPostcode, _contactInfo.AddressPostcode, value => _contactInfo.AddressPostcode = value);

        if (_userFormSettings.StateMandatory != FieldVisibility.Hidden)
            RenderTextField(builder, 36, _localizer["Region / State"].Value, _userFormSettings.StateMandatory,
                () => _contactInfo.AddressState, _contactInfo.AddressState, value => _contactInfo.AddressState = value);

        // Country select lists a "None" entry with an empty-string value ahead of the ordered
        // country list.
        if (_userFormSettings.CountryMandatory != FieldVisibility.Hidden)
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "col-md-6");
            builder.AddAttribute(39, ScopeAttribute);
            builder.OpenComponent<SelectInput<string>>(40);
            builder.AddAttribute(41, "class", "afterpay-detail-input");
            builder.AddAttribute(42, "DisplayName", _localizer["Country"].Value);
            builder.AddAttribute(43, "Placeholder", _localizer["Country"].Value);
            builder.AddAttribute(44, "Required", _userFormSettings.CountryMandatory == FieldVisibility.Mandatory);
            builder.AddAttribute(45, "ValidateFor", (Expression<Func<string>>)(() => _contactInfo.AddressCountry));
            builder.AddAttribute(46, "Value", _contactInfo.AddressCountry);
            builder.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => _contactInfo.AddressCountry = value)));
            builder.AddAttribute(48, "ValueExpression", (Expression<Func<string>>)(() => _contactInfo.AddressCountry));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(options =>
            {
                options.OpenComponent<SelectInputOption<string>>(50);
                options.AddAttribute(51, "Value", string.Empty);
                options.AddAttribute(52, "ChildContent", (RenderFragment)(option => option.AddContent(53, _localizer["None"].Value)));
                options.CloseComponent();
                // _countries can be null if initialization never assigned it; then only the "None"
                // option is rendered.
                if (_countries != null)
                {
                    foreach (var countryItem in _countries)
                    {
                        options.OpenComponent<SelectInputOption<string>>(54);
                        options.AddAttribute(55, "Value", countryItem.Name);
                        options.AddAttribute(56, "ChildContent", (RenderFragment)(option => option.AddContent(57, countryItem.Name)));
                        options.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Marketing opt-in toggle; it has no Required flag, unlike the other fields.
        if (_userFormSettings.ContactPreferencesMandatory != FieldVisibility.Hidden)
        {
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "d-flex align-items-center flex-column flex-md-row justify-content-center gap-2");
            builder.AddAttribute(60, ScopeAttribute);
            builder.OpenComponent<Text>(61);
            builder.AddAttribute(62, "Typography", Typography.Body1);
            builder.AddAttribute(63, "Class", "text-center me-md-1");
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(text => text.AddContent(65, _localizer["Would you like to opt into receiving updates and promotional offers from us?"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<Toggle>(66);
            // ContactPreferences is nullable; a null value shows as unchecked.
            builder.AddAttribute(67, "Checked", _contactInfo.ContactPreferences.GetValueOrDefault());
            builder.AddAttribute(68, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (Action<bool>)(isChecked => _contactInfo.ContactPreferences = isChecked)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Submit button and the save feedback area sit below the fields.
        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "d-flex flex-column align-items-center mt-4");
        builder.AddAttribute(71, ScopeAttribute);
        builder.OpenComponent<Button>(72);
        builder.AddAttribute(73, "Type", ButtonType.Submit);
        builder.AddAttribute(74, "CssClass", "w-100");
        builder.AddAttribute(75, "ChildContent", (RenderFragment)(button =>
        {
            button.OpenElement(76, "span");
            button.AddAttribute(77, ScopeAttribute);
            button.AddContent(78, _localizer["Save Changes"].Value);
            button.CloseElement();
            // Spinner appears while _isSavingRequest is true.
            if (_isSavingRequest)
                button.AddMarkupContent(79, "<div class=\"flex-column ps-1\" b-j58uytzp0i><div class=\"spinner-border\" style=\"height: 15px; width: 15px;\" b-j58uytzp0i></div></div>");
        }));
        builder.CloseComponent();

        // Response text and error list render together; a non-validation failure leaves
        // _saveResponseText null, so that failure shows only in the banner.
        if (_saveResponseText != null)
        {
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "mt-3");
            builder.AddAttribute(82, ScopeAttribute);
            builder.AddContent(83, _saveResponseText);
            builder.CloseElement();
            // Each server validation error gets its own line under the response text.
            foreach (var error in _errorMessages)
            {
                builder.OpenElement(84, "div");
                builder.AddAttribute(85, "class", "text-danger mt-2");
                builder.AddAttribute(86, ScopeAttribute);
                builder.AddContent(87, error.Message);
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one labelled text input bound through the given expression and setter; the label
    /// doubles as the placeholder.
    /// </summary>
    private void RenderTextField(RenderTreeBuilder builder, int sequence, string label, FieldVisibility visibility,
        Expression<Func<string>> field, string value, Action<string> setValue)
    {
        // The region scopes the inner sequence numbers 0 to 10, so several calls with different
        // outer sequence numbers do not collide.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenComponent<TextInput>(3);
        builder.AddAttribute(4, "DisplayName", label);
        builder.AddAttribute(5, "Required", visibility == FieldVisibility.Mandatory);
        builder.AddAttribute(6, "Placeholder", label);
        builder.AddAttribute(7, "ValidateFor", field);
        builder.AddAttribute(8, "Value", value);
        // The setter writes straight into _contactInfo; the event callback triggers a re-render of
        // this component.
        builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(10, "ValueExpression", field);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Initialization runs through the monitor first, so the view switches from loader to content
    /// only after all data is loaded.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await _profileEditMonitor.RunTask(InitializePage());
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Order matters: mandatory flags and countries come from the bootstrap item, validity decides
    /// whether the form is shown, and names are set before existing profile details are copied in.
    /// </summary>
    private async Task InitializePage()
    {
        // Retrieve user personal information
        var bootstrap = _bootstrapState.Bootstrap.GetItem();
        // A missing bootstrap or missing settings falls back to a fresh settings object;
        // SetMandatoryFields is skipped then, leaving the model's mandatory flags at their
        // defaults.
        _userFormSettings = bootstrap?.UserRegistrationSettings ?? new UserRegistrationSettings();
        if (bootstrap?.UserRegistrationSettings != null)
            SetMandatoryFields(_userFormSettings);

        // guest may be null; each later use handles that with null-conditional access or a null
        // check.
        var guest = await _userService.UserProfile.LazyGet();

        // Name matching is case-insensitive via ToLower; descending order puts New Zealand before
        // Australia.
        _countries = bootstrap?.Countries.Where(w => w.Name.ToLower() == "australia" || w.Name.ToLower() == "new zealand").OrderByDescending(o => o.Name).ToList();
        // Union appends the full list sorted by name and drops entries already present, so both
        // countries appear once, at the top.
        _countries = _countries.Union(bootstrap?.Countries.OrderBy(s => s.Name)).ToList();

        // Gender choices for the select; fetched after the country list is built.
        _guestProfileOptions = await _guestProfileApi.GetProfileOptions();

        // Sets _mandatoryDetailsRequired before the page finishes loading, so the first Loaded
        // render already shows the right branch.
        await CheckIfGuestValidity();

        var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();
        var userClaims = authState.User.Claims.ToList();

        // Profile first name wins; otherwise the "given_name" claim is used, e.g. no profile plus
        // a given_name claim "Sam" greets "Sam".
        _displayName = guest?.FirstName ?? userClaims?.FirstOrDefault(x => x?.Type == "given_name")?.Value;
        _contactInfo.FirstName = _displayName;
        // Last name uses the same fallback, reading the "family_name" claim.
        _contactInfo.LastName =  guest?.LastName ?? userClaims?.FirstOrDefault(x => x?.Type == "family_name")?.Value;

        // Runs last so profile values fill the remaining form fields after the names are set.
        LoadExistingGuestDetails(guest);
    }

    /// <summary>
    /// Reads the cached profile-validity result and enables the form when mandatory details are
    /// missing.
    /// </summary>
    private async Task CheckIfGuestValidity()
    {
        var validatedGuest = await _userService.UserProfileValidity.LazyGet();
        
        // Only a true result is written; the flag is never reset to false here.
        if (validatedGuest.MissingMandatoryDetails)
        {
            _mandatoryDetailsRequired = validatedGuest.MissingMandatoryDetails;
            StateHasChanged();
        }

    }

    /// <summary>
    /// Sends a fresh request built from the form values, then shows a banner and navigates on
    /// success, or shows validation or general errors on failure.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        // Clearing the previous outcome first hides old feedback while the new save is in
        // progress.
        _saveResponseText = null;
        _errorMessages = new List<ErrorMessage>();
        // Because the handler yields at the await below, Blazor re-renders once before the save
        // completes, which is when the spinner appears.
        _isSavingRequest = true;
        try
        {
            // Every form field, including ones not shown on this page, is copied into a new
            // request object, so the bound model itself is not sent.
            await _userService.UpdateProfile(new UpdateContactInformationRequest
            {
                FirstName = _contactInfo.FirstName,
                LastName = _contactInfo?.LastName,
                PhoneNumber = _contactInfo?.PhoneNumber,
                ContactEmail = _contactInfo?.ContactEmail,
                DateOfBirth = _contactInfo?.DateOfBirth,
                Gender = _contactInfo?.Gender,
                ContactPreferences = _contactInfo?.ContactPreferences,
                AddressCity = _contactInfo?.AddressCity,
                AddressCountry = _contactInfo?.AddressCountry,
                AddressHouse = _contactInfo?.AddressHouse,
                AddressPostcode = _contactInfo?.AddressPostcode,
                AddressState = _contactInfo?.AddressState,
                AddressStreet = _contactInfo?.AddressStreet,
                AddressSuburb = _contactInfo?.AddressSuburb
            });

            // Reset before navigation so the button is no longer in the saving state if the page
            // renders again.
            _isSavingRequest = false;

            _saveResponseText = _localizer["Your changes have been successfully saved."];
            // The success banner is opened before navigating away, using the same localized text
            // as the inline message.
            UpdateProfileDetailsBanner(true, _saveResponseText);

            // A pending anonymous guest purchase sends the user back to the cart and clears the
            // flag so later saves go home instead.
            if (_evberelState.AnonymousGuestPurchase.GetItem()) 
            { 
                _navigationManager.NavigateToCartDetails();
                _evberelState.AnonymousGuestPurchase.SetItem(false);
            }
            else  
                _navigationManager.NavigateHome();

        }
        catch (BadRequestException e)
        {
            // Validation failures keep the user on the page and list each server-side error under
            // the response text.
            _isSavingRequest = false;
            _saveResponseText = _localizer["Your changes were not saved because there were validation errors."];
            // Replaces the list cleared at the start of the submit with the server's errors.
            _errorMessages = e.ErrorResponse.Errors;
            UpdateProfileDetailsBanner(false, _saveResponseText);
        }
        catch (Exception e)
        {
            // Any other failure shows only the exception message in a danger banner; no inline
            // text is set.
            _isSavingRequest = false;
            UpdateProfileDetailsBanner(false, e.Message);
        }

        // Explicit re-render so the reset saving flag and feedback appear after the catch blocks.
        StateHasChanged();
    }
    
    /// <summary>
    /// Sets UpdateContactInformationRequest tracker (UpdateContactInformationRequest.cs)
    /// Used to check mandatory fields specified by the client.
    /// </summary>
    /// <param name="userRegistrationSettings"></param>
    private void SetMandatoryFields(UserRegistrationSettings userRegistrationSettings)
    {
        // Each flag is true only for Mandatory; Optional and Hidden both map to false.
        _contactInfo.FirstNameMandatory = userRegistrationSettings.FirstNameMandatory == FieldVisibility.Mandatory;
        _contactInfo.LastNameMandatory = userRegistrationSettings.LastNameMandatory == FieldVisibility.Mandatory;
        _contactInfo.EmailMandatory = userRegistrationSettings.EmailMandatory == FieldVisibility.Mandatory;
        _contactInfo.PhoneNumberMandatory = userRegistrationSettings.PhoneNumberMandatory == FieldVisibility.Mandatory;
        _contactInfo.GenderMandatory = userRegistrationSettings.GenderMandatory == FieldVisibility.Mandatory;
        _contactInfo.DateOfBirthMandatory = userRegistrationSettings.DateOfBirthMandatory == FieldVisibility.Mandatory;
        _contactInfo.CityMandatory = userRegistrationSettings.CityMandatory == FieldVisibility.Mandatory;
        _contactInfo.CountryMandatory = userRegistrationSettings.CountryMandatory == FieldVisibility.Mandatory;
        _contactInfo.PostCodeMandatory = userRegistrationSettings.PostCodeMandatory == FieldVisibility.Mandatory;
        _contactInfo.StateMandatory = userRegistrationSettings.StateMandatory == FieldVisibility.Mandatory;
        _contactInfo.StreetAddressMandatory = userRegistrationSettings.StreetAddressMandatory == FieldVisibility.Mandatory;
    }

    /// <summary>
    /// If the user has already provided details before to slot onto placeholder
    /// </summary>
    /// <param name="guest"></param>
    private void LoadExistingGuestDetails(SimpleGuestProfile guest)
    {
        // With no profile, the form keeps only the names set in InitializePage.
        if (guest != null)
        {
            _contactInfo.ContactEmail = guest.ContactEmail;
            _contactInfo.DateOfBirth = guest.DateOfBirth;
            _contactInfo.Gender = guest.Gender;
            _contactInfo.PhoneNumber = guest.PhoneNumber;
            _contactInfo.ContactPreferences = guest.ContactPreferences;
            _contactInfo.AddressCity = guest.AddressCity;
            _contactInfo.AddressCountry = guest.AddressCountry;
            _contactInfo.AddressPostcode = guest.AddressPostcode;
            _contactInfo.AddressState = guest.AddressState;
            _contactInfo.AddressStreet = guest.AddressStreet;
            // A birth date loaded from the profile locks the date field.
            _isDateOfBirthReadOnly = _contactInfo.DateOfBirth.HasValue;
        }

        // Re-renders with the prefilled values even when there is no profile.
        StateHasChanged();

    }
    
    /// <summary>
    /// Returns an asterisk for a Mandatory field and an empty string for any other visibility.
    /// </summary>
    private static string ShowMandatory(FieldVisibility fieldVisibility)
    {
        if (fieldVisibility == FieldVisibility.Mandatory)
            return "*";
        return "";
    }

    /// <summary>
    /// Opens a success banner or a danger banner with the given text.
    /// </summary>
    private void UpdateProfileDetailsBanner(bool isSuccessful, string responseText)
    {
        if (isSuccessful)
        {
            _bannerService.Open(responseText, BannerVariant.Success);
        }
        else
        {
            _bannerService.Open(responseText, BannerVariant.Danger);
        }
    }

    /// <summary>
    /// Used by OnInvalidSubmit to report that client-side validation failed.
    /// </summary>
    private void UpdateProfileDetailsBanner()
    {
        _bannerService.Open(_localizer["Not all required fields have been completed"], BannerVariant.Danger);
    }
    
}
