/*
 * Collects the guest's first name, last name, contact email and phone number in a form bound to a
 * private copy of the supplied profile. OnInitializedAsync builds that copy and an EditContext
 * over it, and each TextInput reads and writes one property of the copy. The parent gets no change
 * events; instead it calls Validate, which runs validation and returns the result with the edited
 * copy.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class GuestDetailsCaptureForm : ComponentBase
    {
        [Inject] IStringLocalizer<GuestDetailsCaptureForm> _localizer { get; set; }
        /// <summary>
        /// Read once at initialization to build the copy, and again at render to decide whether
        /// email and phone are locked. The form never writes to it.
        /// </summary>
        [Parameter] public EvberelPaymentPlanGuestProfile Guest { get; set; }
        [Parameter] public bool IsAuthenticatedUser { get; set; }

        private EditContext _editContext;
        /// <summary>
        /// Working copy that the inputs edit and Validate returns, so unsaved edits leave the
        /// parent's Guest object untouched.
        /// </summary>
        private EvberelPaymentPlanGuestProfile _guest { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            // The EditContext argument is unused. The inputs reference _guest directly, which is
            // the object the EditContext was built on.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Sits inside the EditForm so it attaches to _editContext. Without it, nothing
                // adds validation messages and EditContext.Validate reports success.
                form.OpenComponent<DataAnnotationsValidator>(3);
                form.CloseComponent();
                form.AddMarkupContent(4, "\r\n        ");

                form.OpenElement(5, "div");
                form.AddAttribute(6, "class", "mb-2");
                form.OpenComponent<TextInput>(7);
                form.AddAttribute(8, "class", "input--border");
                form.AddAttribute(9, "DisplayName", _localizer["First Name"].Value);
                form.AddAttribute(10, "Required", true);
                form.AddAttribute(11, "Disabled", IsAuthenticatedUser);
                // ValidateFor, Value and ValueExpression all name the same _guest property. Keep
                // the three in step when adding or changing a field.
                form.AddAttribute(12, "ValidateFor", (Expression<Func<string>>)(() => _guest.FirstName));
                form.AddAttribute(13, "Value", _guest.FirstName);
                form.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _guest.FirstName = value));
                form.AddAttribute(15, "ValueExpression", (Expression<Func<string>>)(() => _guest.FirstName));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(16, "\r\n\r\n        ");

                form.OpenElement(17, "div");
                form.AddAttribute(18, "class", "mb-2");
                form.OpenComponent<TextInput>(19);
                form.AddAttribute(20, "class", "input--border");
                form.AddAttribute(21, "DisplayName", _localizer["Last Name"].Value);
                form.AddAttribute(22, "Required", true);
                form.AddAttribute(23, "Disabled", IsAuthenticatedUser);
                form.AddAttribute(24, "ValidateFor", (Expression<Func<string>>)(() => _guest.LastName));
                form.AddAttribute(25, "Value", _guest.LastName);
                form.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _guest.LastName = value));
                form.AddAttribute(27, "ValueExpression", (Expression<Func<string>>)(() => _guest.LastName));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(28, "\r\n\r\n        ");

                form.OpenElement(29, "div");
                form.AddAttribute(30, "class", "mb-2");
                form.OpenComponent<TextInput>(31);
                form.AddAttribute(32, "class", "input--border");
                form.AddAttribute(33, "DisplayName", _localizer["Contact Email"].Value);
                form.AddAttribute(34, "Required", true);
                // Tests the original Guest, not _guest, so the lock depends on what the profile
                // held at the start. An authenticated guest with an empty email can type one, and
                // the field stays editable while they do.
                form.AddAttribute(35, "Disabled", IsAuthenticatedUser && !string.IsNullOrEmpty(Guest.ContactEmail));
                form.AddAttribute(36, "ValidateFor", (Expression<Func<string>>)(() => _guest.ContactEmail));
                form.AddAttribute(37, "Value", _guest.ContactEmail);
                form.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _guest.ContactEmail = value));
                form.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => _guest.ContactEmail));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(40, "\r\n    \r\n        ");

                form.OpenElement(41, "div");
                form.AddAttribute(42, "class", "mb-2");
                form.OpenComponent<TextInput>(43);
                form.AddAttribute(44, "class", "input--border");
                form.AddAttribute(45, "DisplayName", _localizer["Phone Number"].Value);
                form.AddAttribute(46, "Required", true);
                // Same rule as email: a phone number already on the supplied profile locks the
                // field for an authenticated user, and a missing one stays editable.
                form.AddAttribute(47, "Disabled", IsAuthenticatedUser && !string.IsNullOrEmpty(Guest.PhoneNumber));
                form.AddAttribute(48, "ValidateFor", (Expression<Func<string>>)(() => _guest.PhoneNumber));
                form.AddAttribute(49, "Value", _guest.PhoneNumber);
                form.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _guest.PhoneNumber = value));
                form.AddAttribute(51, "ValueExpression", (Expression<Func<string>>)(() => _guest.PhoneNumber));
                form.CloseComponent();
                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Copies only the four edited properties. The copy is made once per component
            // instance, so a later change to the Guest parameter does not reach the fields.
            _guest = new EvberelPaymentPlanGuestProfile
            {
                PhoneNumber = Guest.PhoneNumber,
                FirstName = Guest.FirstName,
                LastName = Guest.LastName,
                ContactEmail = Guest.ContactEmail
            };

            _editContext = new EditContext(_guest);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Returns false if the EditContext has not been created yet. It returns the copy even when
        /// invalid, so callers must check the flag first.
        /// </summary>
        public (bool valid, EvberelPaymentPlanGuestProfile data) Validate()
        {
            var isValid = _editContext?.Validate() ?? false;
            return (isValid, _guest);
        }
    }
}
