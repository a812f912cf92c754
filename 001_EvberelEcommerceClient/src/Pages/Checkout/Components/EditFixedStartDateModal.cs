/*
 * Lets the user choose a new fixed start date for the line named by LineId, checks it with the
 * caller-supplied validation function, and closes the cascaded modal instance with the validation
 * response when it passes. OnInitializedAsync seeds both the pending request and the date shown in
 * the input from the StartDate parameter. OnDateChanged keeps them in step as the user edits.
 * Close runs validation through _activityMonitor; while it reports loading, the render shows a
 * spinner instead of the input and disables both buttons. A rejected date keeps the modal open and
 * shows the returned message.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Shared.Client.StateManagement;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class EditFixedStartDateModal : ComponentBase
    {
        [Inject] private IStringLocalizer<EditFixedStartDateModal> _localizer { get; set; }
        [CascadingParameter] public ModalInstance Instance { get; set; }
        [Parameter] public string LineId { get; set; }
        [Parameter] public DateTime StartDate { get; set; }
        /// <summary>
        /// These bounds are passed straight to the input as MinDate and MaxDate; by default the
        /// window runs from today to three years ahead, evaluated when the component instance is
        /// created.
        /// </summary>
        [Parameter] public DateTime MinimumStartDate { get; set; } = DateTime.Today;
        [Parameter] public DateTime MaximumStartDate { get; set; } = DateTime.Today.AddYears(3);
        /// <summary>
        /// Called on Confirm with the pending request, and its IsValid result decides whether the
        /// modal closes; it is invoked without a null check, so the caller must supply it.
        /// </summary>
        [Parameter] public Func<UpdateFixedStartDateRequest, Task<UpdateFixedStartDateValidationResponse>> ValidateStartDateFunc { get; set; }
        /// <summary>
        /// Date shown in the input, which may be null after the user clears it, whereas
        /// _fixedStartRequest.StartDate only ever holds the last non-null date.
        /// </summary>
        private DateTime? _startDateAccessor { get; set; }
        private UpdateFixedStartDateRequest _fixedStartRequest { get; set; }
        private ActivityMonitor _activityMonitor = new();
        private string _validationMessage { get; set; }
        /// <summary>
        /// Starts true because the initial date comes from the StartDate parameter and is never
        /// null.
        /// </summary>
        private bool _canSubmit = true;
        /// <summary>
        /// Each sequence number stays fixed per source position so Blazor can diff successive
        /// renders; the two branches below use disjoint numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "action-modal__text--center");
            builder.AddAttribute(2, "b-nqhssczxd9");
            builder.OpenComponent<Text>(3);
            builder.AddAttribute(4, "Typography", Typography.H6);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                content.AddContent(6, _localizer["Update Start Date"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            // While validation runs, the input and any validation message are replaced by a
            // spinner, so the user cannot change the date being validated.
            if (!_activityMonitor.IsLoading) {
                builder.OpenComponent<FixedStartDateInput>(7);
                builder.AddAttribute(8, "StartDate", _startDateAccessor);
                builder.AddAttribute(9, "OnStartDateChanged", EventCallback.Factory.Create<DateTime?>(this, OnDateChanged));
                builder.AddAttribute(10, "MinDate", MinimumStartDate);
                builder.AddAttribute(11, "MaxDate", MaximumStartDate);
                builder.CloseComponent();
                if (!string.IsNullOrWhiteSpace(_validationMessage)) {
                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, "class", "edit-fixed-start-date__validation-message");
                    builder.AddAttribute(14, "b-nqhssczxd9");
                    builder.OpenComponent<Text>(15);
                    builder.AddAttribute(16, "Class", "evberel-text--error");
                    builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(18, _validationMessage)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            else {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "w-100 d-flex flex-column justify-content-center align-items-center");
                builder.AddAttribute(21, "b-nqhssczxd9");
                builder.OpenComponent<BubbleSpinner>(22);
                builder.AddAttribute(23, "Size", BubbleSpinner.SpinnerSize.Medium);
                builder.AddAttribute(24, "ColorClass", "evberel-bg--primary");
                builder.CloseComponent();
                builder.AddMarkupContent(25, "\r\n        ");
                builder.OpenComponent<Text>(26);
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(28, _localizer["Validating"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.OpenComponent<ModalActions>(29);
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(actions => {
                actions.OpenElement(31, "div");
                actions.AddAttribute(32, "class", "d-flex gap-2 pt-2 justify-content-center");
                actions.AddAttribute(33, "b-nqhssczxd9");
                actions.OpenComponent<Button>(34);
                // Cancel dismisses the modal through the cascaded instance without validating, and
                // is locked only while a validation is in flight.
                actions.AddAttribute(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
                actions.AddAttribute(36, "Variant", Variant.Secondary);
                actions.AddAttribute(37, "Disabled", _activityMonitor.IsLoading);
                actions.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(39, _localizer["Cancel"].Value)));
                actions.CloseComponent();
                actions.AddMarkupContent(40, "\r\n        ");
                actions.OpenComponent<Button>(41);
                actions.AddAttribute(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                // Confirm is blocked both during validation and after the input reported no date,
                // e.g. once the field is cleared.
                actions.AddAttribute(43, "Disabled", _activityMonitor.IsLoading || !_canSubmit);
                actions.AddAttribute(44, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(45, _localizer["Confirm"].Value)));
                actions.CloseComponent();
                actions.CloseElement();
            }));
            builder.CloseComponent();
        }
        protected override Task OnInitializedAsync()
        {
            // Created once per component; later edits mutate this instance rather than replacing
            // it, so the validation function always receives the same object.
            _fixedStartRequest = new UpdateFixedStartDateRequest()
            {
                LineId = LineId,
                StartDate = StartDate
            };
            _startDateAccessor = StartDate;
            return base.OnInitializedAsync();
        }
        private async Task<UpdateFixedStartDateValidationResponse> ValidateFixedStartDate()
        {
            return await ValidateStartDateFunc(_fixedStartRequest);
        }
        /// <summary>
        /// For example, clearing the field sends null, which shows the error and disables Confirm;
        /// picking 2 March afterwards stores that date in the request, clears the message and
        /// enables Confirm again.
        /// </summary>
        void OnDateChanged(DateTime? time)
        {
            _startDateAccessor = time;
            if (time.HasValue) {
                _fixedStartRequest.StartDate = time.Value;
                _validationMessage = string.Empty;
                _canSubmit = true;
            }
            else {
                _validationMessage = _localizer["Please enter a valid date."];
                _canSubmit = false;
            }
        }
        async Task Close()
        {
            // RunTask's result is the validation response itself; Instance.Close passes it back to
            // whoever opened the modal.
            var result = await _activityMonitor.RunTask(ValidateFixedStartDate());
            if(result.IsValid) {
                Instance.Close(result);
            }
            else {
                _validationMessage = result.ValidationMessage;
                // Re-syncs the input with the date just validated, and the message stays visible
                // until OnDateChanged receives another non-null date.
                _startDateAccessor = _fixedStartRequest.StartDate;
            }
        }
    }
}
