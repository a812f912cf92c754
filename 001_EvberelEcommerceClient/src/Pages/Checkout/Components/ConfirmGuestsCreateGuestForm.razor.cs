/*
 * Renders a Blazor form for entering a new guest's details during checkout and hands the entered
 * values to the parent component. OnInitializedAsync loads the field-visibility settings and the
 * gender and relationship option lists from the bootstrap service. OnParametersSet turns those
 * settings into the Mandatory flags on the shared FriendsAndFamilyCreation model. BuildRenderTree
 * shows each field unless its setting is Hidden and binds it two-way to that model. Save runs form
 * validation, copies the model into a GuestCreationRequest tagged with the Guest parameter's
 * Reference, raises OnValidSubmit and then clears the values; Cancel clears them first and then
 * raises OnCancel.
 */
using System.Linq.Expressions;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class ConfirmGuestsCreateGuestForm : ComponentBase
    {
        /// <summary>
        /// Supplies BootstrapInfoWrapper, which is read once in OnInitializedAsync for the settings
        /// and both option lists.
        /// </summary>
        [Inject]
        private BootstrapService _bootStrapService { get; set; }

        /// <summary>
        /// Keyed by English text, so every label, placeholder and button caption goes through this
        /// localizer; a missing resource entry falls back to the key text itself.
        /// </summary>
        [Inject]
        private IStringLocalizer<ConfirmGuestsCreateGuestForm> _localizer { get; set; }

        /// <summary>
        /// Only Reference is read, in HandleSubmit, to link the created request to the basket
        /// guest; the fields are not prefilled from it.
        /// </summary>
        [Parameter]
        public BasketGuestInfo? Guest { get; set; }
        /// <summary>
        /// Raised only after the form validates, with a request built from the current values; the
        /// form clears itself once the handler's task completes.
        /// </summary>
        [Parameter]
        public EventCallback<GuestCreationRequest> OnValidSubmit { get; set; }
        /// <summary>
        /// Raised by the Cancel button after the values have been cleared.
        /// </summary>
        [Parameter]
        public EventCallback OnCancel { get; set; }

        /// <summary>
        /// One model instance is reused for every entry: it is the form's Model, the target of
        /// every ValueChanged binding and the source of the request. ResetForm nulls its values but
        /// keeps its Mandatory flags.
        /// </summary>
        private FriendsAndFamilyCreation _customGuest = new();
        /// <summary>
        /// Set by the component reference capture during rendering; HandleSubmit treats a null
        /// reference as failed validation, so Save does nothing until a render has captured it.
        /// </summary>
        private BootstrapEditForm? _customGuestForm;
        /// <summary>
        /// Starts empty so the gender loop renders only the Please Select entry until
        /// OnInitializedAsync replaces the list.
        /// </summary>
        private List<GenderInfo> _genderOptions = new();
        /// <summary>
        /// Starts empty so the relationship loop renders only the Please Select entry until
        /// OnInitializedAsync replaces the list.
        /// </summary>
        private List<Relationship> _relationshipOptions = new();
        /// <summary>
        /// Null until bootstrap info loads. While it is null, each visibility check against Hidden
        /// is true, so every field renders, and each Mandatory comparison is false, so no field is
        /// required.
        /// </summary>
        private FriendsAndFamilyCreationSettings? _friendAndFamilyCreationSettings;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer passed to each builder call is a sequence number that Blazor's diffing
            // matches across renders, so each call site needs a fixed number, unique within this
            // method and ascending in source order, never computed at runtime.
            builder.OpenComponent<BootstrapEditForm>(0);
            builder.AddAttribute(1, "Model", (object)_customGuest);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                // Each block below follows one pattern. The wrapper div is emitted only when the
                // setting is not Hidden, and Required comes from the flag set in OnParametersSet.
                // Value, ValueChanged and ValueExpression together form the two-way binding, and
                // ValidateFor points validation at the same model property. For example, FirstName
                // = Mandatory renders the field with Required true, while FirstName = Hidden omits
                // it entirely.
                if (_friendAndFamilyCreationSettings?.FirstName != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(3, "div");
                    form.AddAttribute(4, "class", "mb-2");
                    form.OpenComponent<TextInput>(5);
                    form.AddAttribute(6, "DisplayName", (string)_localizer["First Name"]);
                    form.AddAttribute(7, "Required", _customGuest.FirstNameMandatory);
                    form.AddAttribute(8, "ValidateFor", (Expression<Func<string>>)(() => _customGuest.FirstName));
                    form.AddAttribute(9, "Value", _customGuest.FirstName);
                    form.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _customGuest.FirstName = value));
                    form.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => _customGuest.FirstName));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.LastName != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(12, "div");
                    form.AddAttribute(13, "class", "mb-2");
                    form.OpenComponent<TextInput>(14);
                    form.AddAttribute(15, "DisplayName", (string)_localizer["Last Name"]);
                    form.AddAttribute(16, "Required", _customGuest.LastNameMandatory);
                    form.AddAttribute(17, "ValidateFor", (Expression<Func<string>>)(() => _customGuest.LastName));
                    form.AddAttribute(18, "Value", _customGuest.LastName);
                    form.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _customGuest.LastName = value));
                    form.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => _customGuest.LastName));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.DateOfBirth != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(21, "div");
                    form.AddAttribute(22, "class", "mb-2");
                    form.OpenComponent<DateInputCulture>(23);
                    form.AddAttribute(24, "DisplayName", (string)_localizer["Date of Birth"]);
                    form.AddAttribute(25, "Required", _customGuest.DateOfBirthMandatory);
                    form.AddAttribute(26, "ValidateFor", (Expression<Func<DateTime?>>)(() => _customGuest.DateOfBirth));
                    // Passes today's date, read anew on each render, as MaxDate, so the upper
                    // bound moves with the calendar day.
                    form.AddAttribute(27, "MaxDate", (DateTime?)DateTime.Today);
                    form.AddAttribute(28, "Value", _customGuest.DateOfBirth);
                    form.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _customGuest.DateOfBirth = value));
                    form.AddAttribute(30, "ValueExpression", (Expression<Func<DateTime?>>)(() => _customGuest.DateOfBirth));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.Email != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(31, "div");
                    form.AddAttribute(32, "class", "mb-2");
                    form.OpenComponent<TextInput>(33);
                    form.AddAttribute(34, "DisplayName", (string)_localizer["Contact Email"]);
                    form.AddAttribute(35, "Required", _customGuest.EmailMandatory);
                    form.AddAttribute(36, "ValidateFor", (Expression<Func<string>>)(() => _customGuest.Email));
                    form.AddAttribute(37, "Value", _customGuest.Email);
                    form.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _customGuest.Email = value));
                    form.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => _customGuest.Email));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.Relationship != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(40, "div");
                    form.AddAttribute(41, "class", "mb-2");
                    form.OpenComponent<SelectInput<int?>>(42);
                    form.AddAttribute(43, "DisplayName", (string)_localizer["Relationship"]);
                    form.AddAttribute(44, "Required", _customGuest.RelationshipMandatory);
                    form.AddAttribute(45, "ValidateFor", (Expression<Func<int?>>)(() => _customGuest.RelationshipId));
                    form.AddAttribute(46, "Value", _customGuest.RelationshipId);
                    form.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _customGuest.RelationshipId = value));
                    form.AddAttribute(48, "ValueExpression", (Expression<Func<int?>>)(() => _customGuest.RelationshipId));
                    form.AddAttribute(49, "ChildContent", (RenderFragment)(options =>
                    {
                        // This first option carries a null value, so an untouched select leaves
                        // RelationshipId null, the same state ResetForm restores.
                        options.OpenComponent<SelectInputOption<int?>>(50);
                        options.AddAttribute(51, "Value", (int?)null);
                        options.AddAttribute(52, "ChildContent", (RenderFragment)(content => content.AddContent(53, (string)_localizer["Please Select"])));
                        options.CloseComponent();
                        // Each iteration's lambda captures its own loop variable, so every option
                        // shows its own Description. Id becomes the option value bound to
                        // RelationshipId.
                        foreach (var relationship in _relationshipOptions)
                        {
                            options.OpenComponent<SelectInputOption<int?>>(54);
                            options.AddAttribute(55, "Value", (int?)relationship.Id);
                            options.AddAttribute(56, "ChildContent", (RenderFragment)(content => content.AddContent(57, relationship.Description)));
                            options.CloseComponent();
                        }
                    }));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.PhoneNumber != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(58, "div");
                    form.AddAttribute(59, "class", "mb-2");
                    form.OpenComponent<TextInput>(60);
                    form.AddAttribute(61, "DisplayName", (string)_localizer["Phone Number"]);
                    form.AddAttribute(62, "Required", _customGuest.PhoneNumberMandatory);
                    form.AddAttribute(63, "ValidateFor", (Expression<Func<string>>)(() => _customGuest.PhoneNumber));
                    form.AddAttribute(64, "Value", _customGuest.PhoneNumber);
                    form.AddAttribute(65, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _customGuest.PhoneNumber = value));
                    form.AddAttribute(66, "ValueExpression", (Expression<Func<string>>)(() => _customGuest.PhoneNumber));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.Gender != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(67, "div");
                    form.AddAttribute(68, "class", "mb-2");
                    form.OpenComponent<SelectInput<int?>>(69);
                    form.AddAttribute(70, "DisplayName", (string)_localizer["Gender"]);
                    form.AddAttribute(71, "Required", _customGuest.GenderMandatory);
                    form.AddAttribute(72, "ValidateFor", (Expression<Func<int?>>)(() => _customGuest.GenderId));
                    form.AddAttribute(73, "Value", _customGuest.GenderId);
                    form.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _customGuest.GenderId = value));
                    form.AddAttribute(75, "ValueExpression", (Expression<Func<int?>>)(() => _customGuest.GenderId));
                    form.AddAttribute(76, "ChildContent", (RenderFragment)(options =>
                    {
                        options.OpenComponent<SelectInputOption<int?>>(77);
                        options.AddAttribute(78, "Value", (int?)null);
                        options.AddAttribute(79, "ChildContent", (RenderFragment)(content => content.AddContent(80, (string)_localizer["Please Select"])));
                        options.CloseComponent();
                        // Same layout as the relationship list, with GenderId as the bound value
                        // and DisplayName as the visible text.
                        foreach (var gender in _genderOptions)
                        {
                            options.OpenComponent<SelectInputOption<int?>>(81);
                            options.AddAttribute(82, "Value", (int?)gender.GenderId);
                            options.AddAttribute(83, "ChildContent", (RenderFragment)(content => content.AddContent(84, gender.DisplayName)));
                            options.CloseComponent();
                        }
                    }));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.Address != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(85, "div");
                    form.AddAttribute(86, "class", "mb-2");
                    form.OpenComponent<TextInput>(87);
                    form.AddAttribute(88, "DisplayName", (string)_localizer["Address"]);
                    form.AddAttribute(89, "Required", _customGuest.AddressMandatory);
                    form.AddAttribute(90, "ValidateFor", (Expression<Func<string>>)(() => _customGuest.Address));
                    form.AddAttribute(91, "Value", _customGuest.Address);
                    form.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _customGuest.Address = value));
                    form.AddAttribute(93, "ValueExpression", (Expression<Func<string>>)(() => _customGuest.Address));
                    form.CloseComponent();
                    form.CloseElement();
                }

                if (_friendAndFamilyCreationSettings?.PromoOptIn != Core.Constants.FieldVisibility.Hidden)
                {
                    form.OpenElement(94, "div");
                    form.AddAttribute(95, "class", "mb-2");
                    form.OpenComponent<Checkbox>(96);
                    form.AddAttribute(97, "Required", _customGuest.PromoOptInOptOutMandatory);
                    form.AddAttribute(98, "ValidateFor", (Expression<Func<bool?>>)(() => _customGuest.PromoOptIn));
                    // Indeterminate is passed alongside a nullable bool value, so null, the state
                    // ResetForm restores, stays distinct from an explicit false.
                    form.AddAttribute(99, "Indeterminate", true);
                    form.AddAttribute(100, "Value", _customGuest.PromoOptIn);
                    form.AddAttribute(101, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => _customGuest.PromoOptIn = value));
                    form.AddAttribute(102, "ValueExpression", (Expression<Func<bool?>>)(() => _customGuest.PromoOptIn));
                    form.AddAttribute(103, "ChildContent", (RenderFragment)(content => content.AddContent(104, (string)_localizer["Sign me up to receive promotional materials"])));
                    form.CloseComponent();
                    form.CloseElement();
                }
            }));
            // Captures the form instance so HandleSubmit can call Validate on it. It comes after
            // the form's attributes because Blazor requires attribute frames to precede other
            // frames of a component.
            builder.AddComponentReferenceCapture(105, value => _customGuestForm = (BootstrapEditForm)value);
            builder.CloseComponent();
            builder.AddMarkupContent(106, "\r\n\r\n");
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "class", "d-flex justify-content-end gap-2");
            // Both buttons are rendered after the edit form closes, so Save reaches HandleSubmit
            // through OnClick and validation is started there explicitly.
            builder.OpenComponent<Button>(109);
            builder.AddAttribute(110, "Variant", Variant.Secondary);
            builder.AddAttribute(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(112, "ChildContent", (RenderFragment)(content => content.AddContent(113, (string)_localizer["Cancel"])));
            builder.CloseComponent();
            builder.AddMarkupContent(114, "\r\n    ");
            builder.OpenComponent<Button>(115);
            builder.AddAttribute(116, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
            builder.AddAttribute(117, "ChildContent", (RenderFragment)(content => content.AddContent(118, (string)_localizer["Save"])));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // If this await yields, Blazor renders once with null settings and empty lists, with
            // every field shown and none required. After the task completes, it runs
            // OnParametersSet and renders again with the loaded values.
            var bootstrapInfo = await _bootStrapService.BootstrapInfoWrapper.LazyGet();
            _friendAndFamilyCreationSettings = bootstrapInfo.FriendsAndFamilyCreationSettings;
            _genderOptions = bootstrapInfo.GenderOptions;
            _relationshipOptions = bootstrapInfo.Relationships;
            await base.OnInitializedAsync();
        }

        protected override void OnParametersSet()
        {
            // Recomputed each time parameters are set, and on the first pass only after
            // OnInitializedAsync has finished. A setting equal to Mandatory gives true; any other
            // value, or null settings, gives false.
            _customGuest.FirstNameMandatory = _friendAndFamilyCreationSettings?.FirstName == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.LastNameMandatory = _friendAndFamilyCreationSettings?.LastName == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.DateOfBirthMandatory = _friendAndFamilyCreationSettings?.DateOfBirth == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.EmailMandatory = _friendAndFamilyCreationSettings?.Email == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.RelationshipMandatory = _friendAndFamilyCreationSettings?.Relationship == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.PhoneNumberMandatory = _friendAndFamilyCreationSettings?.PhoneNumber == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.GenderMandatory = _friendAndFamilyCreationSettings?.Gender == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.AddressMandatory = _friendAndFamilyCreationSettings?.Address == Core.Constants.FieldVisibility.Mandatory;
            _customGuest.PromoOptInOptOutMandatory = _friendAndFamilyCreationSettings?.PromoOptIn == Core.Constants.FieldVisibility.Mandatory;

            base.OnParametersSet();
        }

        private async Task HandleSubmit()
        {
            // A missing form reference counts as invalid through ?? false, so no request is built
            // and the entered values stay for correction.
            if (!(_customGuestForm?.Validate() ?? false))
            {
                return;
            }
            // The values are copied into a new request before ResetForm nulls the model, so the
            // handler receives what was entered even though the form is cleared afterwards.
            var guestRequest = new GuestCreationRequest() {
                GuestReference = Guest.Reference,
                FirstName = _customGuest.FirstName,
                LastName= _customGuest.LastName, 
                DateOfBirth = _customGuest.DateOfBirth, 
                Email= _customGuest.Email,
                RelationshipId= _customGuest.RelationshipId,
                GenderId = _customGuest.GenderId,
                PhoneNumber = _customGuest.PhoneNumber,
                Address = _customGuest.Address,
                PromoOptIn = _customGuest.PromoOptIn
            };
            await OnValidSubmit.InvokeAsync(guestRequest);
            // Runs only after the parent's handler finishes. If that handler throws, this line is
            // not reached and the entered values remain.
            ResetForm();
        }

        private async Task Cancel()
        {
            // Clears first so the form is empty the next time it is shown, then notifies the
            // parent.
            ResetForm();
            await OnCancel.InvokeAsync();
        }

        /// <summary>
        /// Nulls every bound value, which returns each select to its null Please Select option and
        /// the checkbox to its null state. The Mandatory flags are left as OnParametersSet set
        /// them.
        /// </summary>
        private void ResetForm() {
            _customGuest.FirstName = null;
            _customGuest.LastName = null;
            _customGuest.DateOfBirth = null;
            _customGuest.Email = null;
            _customGuest.RelationshipId = null;
            _customGuest.GenderId = null;
            _customGuest.PhoneNumber = null;
            _customGuest.Address = null;
            _customGuest.PromoOptIn = null;
        }
    }
}
