/*
 * Renders a generic confirm and cancel modal body around a message and an async action supplied by
 * the caller. Button labels, processing text and error text come from parameters. OnParametersSet
 * falls back to shared localized strings for any of them that is null or empty. Confirming sets a
 * processing flag, awaits ConfirmAction with Modal.Value and then calls Modal.Submit; if an
 * exception occurs, the error text is shown instead and the modal stays open. The processing and
 * exception flags decide which buttons are disabled and which label the confirm button shows.
 */
using System;
using System.Threading.Tasks;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Client.Components.MagicForm;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class ConfirmActionModal : ModalBase
    {
        [Inject]
        private IStringLocalizer<ModalHelper.GlobalModal> _generalLocalizer { get; set; }

        [CascadingParameter]
        public ModalOptions Modal { get; set; }


        [Parameter]
        public string Message { get; set; }


        [Parameter]
        public string ConfirmButtonLabel { get; set; }


        [Parameter]
        public string ConfirmProcessingText { get; set; }


        [Parameter]
        public string ConfirmExceptionText { get; set; }


        [Parameter]
        public string CancelButtonLabel { get; set; }


        /// <summary>
        /// Receives Modal.Value as its argument; when it is null, confirming skips straight to
        /// Modal.Submit.
        /// </summary>
        [Parameter]
        public Func<object, Task> ConfirmAction { get; set; }


        bool _isProcessing { get; set; }
        bool _haveConfirmActionException { get; set; }
        /// <summary>
        /// Private copies hold the resolved texts, so rendering never sees an empty parameter.
        /// </summary>
        string _confirmButtonLabel { get; set; }
        string _confirmProcessingText { get; set; }
        string _confirmExceptionText { get; set; }
        string _cancelButtonLabel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center mb-2");
            builder.AddContent(2, Message);
            builder.CloseElement();

            if (_haveConfirmActionException)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "text-danger my-2");
                builder.AddContent(5, _confirmExceptionText);
                builder.CloseElement();
            }

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex flex-wrap justify-content-center justify-content-sm-end gap-2");

            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "disabled", _isProcessing);
            // Cancel is disabled only while the action runs, so it remains usable after a failure.
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Modal.Cancel));
            builder.AddAttribute(12, "class", "button button--secondary p-2");
            builder.AddAttribute(13, "data-bs-dismiss", "modal");
            builder.AddContent(14, _cancelButtonLabel);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n    \r\n    ");

            builder.OpenElement(16, "button");
            // No shown code resets _haveConfirmActionException, so after one failure the confirm
            // button stays disabled for the life of this component instance and only Cancel
            // remains usable.
            builder.AddAttribute(17, "disabled", _isProcessing || _haveConfirmActionException);
            builder.AddAttribute(18, "class", "button button--primary p-2");
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RunAction));
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex flex-row align-items-center");
            if (_isProcessing)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "me-2");
                builder.AddContent(24, _confirmProcessingText);
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n                ");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "flex-column");
                builder.OpenComponent<BubbleSpinner>(28);
                builder.AddAttribute(29, "Size", BubbleSpinner.SpinnerSize.Small);
                builder.AddAttribute(30, "ColorClass", "bg-white");
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "me-2");
                builder.AddContent(33, _confirmButtonLabel);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // For example, ConfirmButtonLabel = "" renders the localized "Confirm" and
            // ConfirmButtonLabel = "Delete" renders Delete; the LocalizedString converts
            // implicitly to string in the ternary.
            _confirmButtonLabel = string.IsNullOrEmpty(ConfirmButtonLabel) ? _generalLocalizer["Confirm"] : ConfirmButtonLabel;
            _confirmProcessingText = string.IsNullOrEmpty(ConfirmProcessingText) ? _generalLocalizer["Processing..."] : ConfirmProcessingText;
            _confirmExceptionText = string.IsNullOrEmpty(ConfirmExceptionText) ? _generalLocalizer["An error occurred during confirmation."] : ConfirmExceptionText;
            _cancelButtonLabel = string.IsNullOrEmpty(CancelButtonLabel) ? _generalLocalizer["Cancel"] : CancelButtonLabel;
        }

        async Task RunAction()
        {
            // The re-render before awaiting makes both buttons disable and the spinner appear
            // while the action runs.
            _isProcessing = true;
            StateHasChanged();

            try
            {
                if (ConfirmAction != null)
                {
                    await ConfirmAction(Modal.Value);
                }
                // Submit is inside the try, so an exception raised by Submit itself is also
                // reported as a confirmation error.
                Modal.Submit();
            } catch (Exception)
            {
                _haveConfirmActionException= true;
            }

            // This runs after success and after failure alike, since every Exception is caught
            // above.
            _isProcessing = false;
            StateHasChanged();
        }
    }
}
