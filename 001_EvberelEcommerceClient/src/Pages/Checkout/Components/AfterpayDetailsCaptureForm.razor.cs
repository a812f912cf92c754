/*
 * Renders the guest details form for Afterpay checkout by building the render tree by hand. A
 * BootstrapEditForm bound to the Guest parameter wraps text inputs for name, email and address,
 * plus a country select. Each time parameters are set, the lock flags for first name, last name
 * and email are recomputed, but only when a different Guest instance arrives. Validation then runs
 * through the captured form reference. Validate returns false until that reference exists.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class AfterpayDetailsCaptureForm : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute on each wrapper div so that style rules scoped to this
        /// attribute match those divs.
        /// </summary>
        private const string CssScope = "b-xfk1z12kc8";

        private BootstrapEditForm _afterpayGuestForm;

        /// <summary>
        /// The Guest instance the three lock flags were last computed from. It is compared by
        /// reference, so re-renders with the same object keep the flags unchanged.
        /// </summary>
        private AfterpayGuestProfile _lockSource;
        private bool _firstNameLocked;
        private bool _lastNameLocked;
        private bool _emailLocked;

        [Parameter] public AfterpayGuestProfile Guest { get; set; }
        [Parameter] public IList<Country> Countries { get; set; }

        [Inject] IStringLocalizer<AfterpayDetailsCaptureForm> _localizer { get; set; }        

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BootstrapEditForm>(0);
            builder.AddAttribute(1, "Model", Guest);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildFields);
            // Kept so Validate can reach the form. It is only assigned once the form has rendered.
            builder.AddComponentReferenceCapture(3, form => _afterpayGuestForm = (BootstrapEditForm)form);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each text field uses sequence numbers from its base up to base+11, so the bases are
        /// spaced 20 apart. The country block uses 120 to 131 and postcode uses 140. Any spacing
        /// below 12 would make sequence numbers collide.
        /// </summary>
        private void BuildFields(RenderTreeBuilder builder)
        {
            // The lock state is worked out from the values the Guest arrived with. A field that
            // was empty then stays editable while the shopper fills it in.
            AddTextField(builder, 0, "First Name", Guest.FirstName, () => Guest.FirstName, value => Guest.FirstName = value, _firstNameLocked);
            AddTextField(builder, 20, "Last Name", Guest.LastName, () => Guest.LastName, value => Guest.LastName = value, _lastNameLocked);
            AddTextField(builder, 40, "Contact Email", Guest.ContactEmail, () => Guest.ContactEmail, value => Guest.ContactEmail = value, _emailLocked);
            // Address fields pass no disabled value, so no Disabled attribute is emitted and they
            // stay editable.
            AddTextField(builder, 60, "Street", Guest.AddressStreet, () => Guest.AddressStreet, value => Guest.AddressStreet = value);
            AddTextField(builder, 80, "City", Guest.AddressCity, () => Guest.AddressCity, value => Guest.AddressCity = value);
            AddTextField(builder, 100, "Region/State", Guest.AddressState, () => Guest.AddressState, value => Guest.AddressState = value);

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "mb-2");
            builder.AddAttribute(122, CssScope);
            builder.OpenComponent<SelectInput<int?>>(123);
            builder.AddAttribute(124, "class", "afterpay-detail-input");
            builder.AddAttribute(125, "DisplayName", (string)_localizer["Country"]);
            builder.AddAttribute(126, "Required", true);
            // ValidateFor and ValueExpression both point at Guest.CountryCode, so validation
            // results attach to that property.
            builder.AddAttribute(127, "ValidateFor", (Expression<Func<int?>>)(() => Guest.CountryCode));
            builder.AddAttribute(128, "Value", Guest.CountryCode);
            builder.AddAttribute(129, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Guest.CountryCode = value));
            builder.AddAttribute(130, "ValueExpression", (Expression<Func<int?>>)(() => Guest.CountryCode));
            builder.AddAttribute(131, "ChildContent", (RenderFragment)BuildCountryOptions);
            builder.CloseComponent();
            builder.CloseElement();

            AddTextField(builder, 140, "Postcode", Guest.AddressPostcode, () => Guest.AddressPostcode, value => Guest.AddressPostcode = value);
        }

        /// <summary>
        /// When disabled is null, sequence+7 is skipped and the component's default applies.
        /// Passing false instead emits Disabled=false explicitly.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string value, Expression<Func<string>> field, Action<string> setValue, bool? disabled = null)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "mb-2");
            builder.AddAttribute(sequence + 2, CssScope);
            builder.OpenComponent<TextInput>(sequence + 3);
            builder.AddAttribute(sequence + 4, "class", "afterpay-detail-input");
            builder.AddAttribute(sequence + 5, "DisplayName", (string)_localizer[label]);
            builder.AddAttribute(sequence + 6, "Required", true);
            if (disabled.HasValue)
            {
                builder.AddAttribute(sequence + 7, "Disabled", disabled.Value);
            }
            builder.AddAttribute(sequence + 8, "ValidateFor", field);
            builder.AddAttribute(sequence + 9, "Value", value);
            builder.AddAttribute(sequence + 10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(sequence + 11, "ValueExpression", field);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The first option has a null value labelled "None", so CountryCode can be left or set
        /// back to null.
        /// </summary>
        private void BuildCountryOptions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SelectInputOption<int?>>(0);
            builder.AddAttribute(1, "Value", (int?)null);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_localizer["None"])));
            builder.CloseComponent();

            if (Countries != null)
            {
                foreach (var country in Countries)
                {
                    // Every country reuses sequence numbers 3 to 5 because they come from the same
                    // source position inside the loop. For example, three countries give four
                    // options in total, counting "None".
                    builder.OpenComponent<SelectInputOption<int?>>(3);
                    builder.AddAttribute(4, "Value", (int?)country.Id);
                    builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, country.Name)));
                    builder.CloseComponent();
                }
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // For example, if a profile arrives with FirstName "Ann" and an empty LastName, the
            // first name is locked and the last name stays editable. It stays editable after the
            // shopper types into it, as long as the same instance is passed back.
            if (!ReferenceEquals(_lockSource, Guest))
            {
                _lockSource = Guest;
                _firstNameLocked = !string.IsNullOrEmpty(Guest?.FirstName);
                _lastNameLocked = !string.IsNullOrEmpty(Guest?.LastName);
                _emailLocked = !string.IsNullOrEmpty(Guest?.ContactEmail);
            }
            // On the first parameter set the form has not rendered yet, so this returns false and
            // the result is discarded.
            Validate();
            await base.OnParametersSetAsync();
        }

        public bool Validate()
        {
            // The null check yields false when no form reference has been captured yet.
            return _afterpayGuestForm?.Validate(false) ?? false;
        }
    }
}
