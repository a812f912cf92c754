/*
 * Renders a modal body by hand with a render tree: a heading showing Title, a disabled text input
 * bound to EmailAddress inside an EditForm, and two buttons. The cascading ModalInstance receives
 * the outcome: the secondary button cancels it, and the other button closes it with true. The
 * EditContext is built once during initialization from an EmailModel holding the address, while
 * the input reads and writes the component's own EmailAddress property.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Components
{
    public class SendEmailModal : ComponentBase
    {

        [Inject] private IStringLocalizer<SendEmailModal> _localizer { get; set; }

        /// <summary>
        /// Created in OnInitializedAsync, so it is set before the first render hands it to
        /// EditForm.
        /// </summary>
        private EditContext _editContext;

        [CascadingParameter] public ModalInstance Instance { get; set; }
        [Parameter] public string Title { get; set; }

        [Parameter] public string EmailAddress { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so render diffing can match frames across
            // renders; the nested fragments continue the numbering (3, 10–16, 25, 31) to keep each
            // number unique.
            builder.OpenComponent<Text>(0);
            builder.AddAttribute(1, "Typography", Typography.H2);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(3, Title);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "py-2");
            builder.OpenComponent<EditForm>(7);
            builder.AddAttribute(8, "EditContext", _editContext);
            RenderFragment<EditContext> formContent = context => formBuilder =>
            {
                // ValidateFor and ValueExpression both use this expression, so the field
                // identifier points at the component's EmailAddress, not at the EmailModel inside
                // the EditContext.
                Expression<Func<string>> emailExpression = () => EmailAddress;

                formBuilder.OpenComponent<TextInput>(10);
                formBuilder.AddAttribute(11, "class", "input--border");
                formBuilder.AddAttribute(12, "Disabled", true);
                formBuilder.AddAttribute(13, "ValidateFor", emailExpression);
                formBuilder.AddAttribute(14, "Value", EmailAddress);
                formBuilder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                {
                    // Writes back to the parameter property, so a parent re-render that supplies
                    // EmailAddress again replaces this value.
                    EmailAddress = value;
                }));
                formBuilder.AddAttribute(16, "ValueExpression", emailExpression);
                formBuilder.CloseComponent();
            };
            builder.AddAttribute(9, "ChildContent", formContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n ");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex w-100 gap-2");

            builder.OpenComponent<Button>(20);
            builder.AddAttribute(21, "CssClass", "w-100");
            builder.AddAttribute(22, "Variant", Variant.Secondary);
            // Instance must be supplied by an enclosing modal host, or this click handler throws.
            builder.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Instance.Cancel()));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(cancelBuilder =>
            {
                cancelBuilder.AddContent(25, _localizer["Cancel"].Value);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(26, "\r\n     ");

            builder.OpenComponent<Button>(27);
            builder.AddAttribute(28, "CssClass", "w-100");
            builder.AddAttribute(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnConfirm));
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(confirmBuilder =>
            {
                confirmBuilder.AddContent(31, _localizer["Send Email"].Value);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        protected override Task OnInitializedAsync()
        {
            // The model holds the address as it was at initialization and is not updated by later
            // changes to EmailAddress.
            _editContext = new(new EmailModel() { EmailAddress = EmailAddress });

            return base.OnInitializedAsync();
        }

        private void OnConfirm()
        {
            // Only a true result is reported; the caller already holds the address it passed in.
            Instance.Close(true);
        }

        public class EmailModel
        {
            public string EmailAddress { get; set; }
        }
    }


}
