/*
 * Hosts every open modal dialog in one place. It subscribes to the modal service's ModalOpened
 * event, and each ModalOptions it receives gets Value, ValueChanged and Options parameters and
 * Cancel and Submit delegates before it joins the _modals list. BuildRenderTree draws each listed
 * modal as an overlay whose body is a DynamicComponent of the requested type, with the
 * ModalOptions cascaded to it. Cancel and Confirm both remove the modal from the list, re-render,
 * run the caller's callback and complete the options' task source, which is how the opener learns
 * the dialog has ended. The subscription made in OnInitialized is removed in Dispose.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.ModalHelper
{
    public class GlobalModal : ComponentBase, IDisposable
    {
        [Inject]
        private IStringLocalizer<GlobalModal> Localizer { get; set; } = null!;

        [Inject]
        private ModalService ModalService { get; set; } = null!;

        /// <summary>
        /// Holds the open modals in the order they arrived; rendering walks this list, and
        /// membership in it is what marks a modal as still open.
        /// </summary>
        private List<ModalOptions> _modals = new List<ModalOptions>();

        private Type _type = null!;

        private IDictionary<string, object?> _parameters = null!;

        /// <summary>
        /// One flag for the whole component, not one per modal: while it is set, the Confirm button
        /// of every modal showing dialog actions renders the spinner.
        /// </summary>
        private bool _isConfirming = false;

        /// <summary>
        /// Raw SVG for the close button, added with AddMarkupContent so it is inserted as markup
        /// rather than as escaped text.
        /// </summary>
        private const string CloseIconMarkup =
            "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" fill=\"currentColor\" class=\"bi bi-x-lg\" viewBox=\"0 0 16 16\">" +
            "<path d=\"M1.293 1.293a1 1 0 0 1 1.414 0L8 6.586l5.293-5.293a1 1 0 1 1 1.414 1.414L9.414 8l5.293 5.293a1 1 0 0 1-1.414 1.414L8 9.414l-5.293 5.293a1 1 0 0 1-1.414-1.414L6.586 8 1.293 2.707a1 1 0 0 1 0-1.414z\"></path></svg>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "data-context", "modals");
            // The sequence numbers are fixed literals reused on every pass, so the renderer
            // matches modals by their position in the list, not by ModalOptions instance.
            foreach (var modal in _modals)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "modal d-block global-modal__z-index global-modal__background");
                builder.AddAttribute(4, "tabindex", "-1");

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "modal-dialog modal-dialog-centered modal-dialog-scrollable");

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "modal-content overflow-visible shadow-sm position-relative");

                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "type", "button");
                // The header close button and the footer Cancel button both go to CancelModal for
                // this modal.
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => CancelModal(modal)));
                builder.AddAttribute(12, "class", "btn btn-dark position-absolute top-0 start-100 rounded-circle translate-middle btn-icon");
                builder.AddAttribute(13, "data-bs-dismiss", "modal");
                builder.AddAttribute(14, "aria-label", "Close");
                builder.AddMarkupContent(15, CloseIconMarkup);
                builder.CloseElement();

                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "text-center");
                builder.OpenElement(18, "h3");
                builder.AddAttribute(19, "class", "modal-title p-3");
                builder.AddContent(20, modal.Title);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "modal-body");
                // The ModalOptions is cascaded so the hosted component can read Value and call
                // Cancel or Submit itself, which it must do when HideDialogActions removes the
                // footer.
                builder.OpenComponent<CascadingValue<ModalOptions>>(23);
                builder.AddAttribute(24, "Value", modal);
                builder.AddAttribute(25, "ChildContent", (RenderFragment)(body =>
                {
                    // DynamicComponent creates modal.Component and sets each entry of
                    // modal.Parameters on it, so that component needs a parameter for every key,
                    // including the three added in OnModalCreated.
                    body.OpenComponent<DynamicComponent>(0);
                    body.AddAttribute(1, "Type", modal.Component);
                    body.AddAttribute(2, "Parameters", modal.Parameters);
                    body.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                if (!modal.HideDialogActions)
                {
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "modal-footer bg-evberel-grey");

                    builder.OpenElement(28, "button");
                    builder.AddAttribute(29, "type", "button");
                    builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => CancelModal(modal)));
                    builder.AddAttribute(31, "class", "btn btn-secondary");
                    builder.AddAttribute(32, "data-bs-dismiss", "modal");
                    builder.AddContent(33, Localizer["Cancel"].Value);
                    builder.CloseElement();

                    builder.OpenElement(34, "button");
                    builder.AddAttribute(35, "type", "button");
                    builder.AddAttribute(36, "class", "btn btn-primary d-flex");
                    builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => ConfirmModal(modal)));
                    if (_isConfirming)
                    {
                        builder.OpenElement(38, "div");
                        builder.AddAttribute(39, "class", "pe-1");
                        builder.OpenComponent<BubbleSpinner>(40);
                        builder.AddAttribute(41, "Size", BubbleSpinner.SpinnerSize.Small);
                        builder.AddAttribute(42, "ColorClass", "bg-white");
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.AddContent(43, Localizer["Confirm"].Value);
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            ModalService.ModalOpened += OnModalCreated;
            base.OnInitialized();
        }

        private void OnModalCreated(object? sender, EventArgs args)
        {
            if (args is ModalEventArgs eventArgs)
            {
                // A null dictionary is replaced with an empty one. Add is used, so a supplied
                // dictionary that already holds Value, ValueChanged or Options throws under the
                // IDictionary contract.
                eventArgs.Options.Parameters ??= new Dictionary<string, object?>();

                eventArgs.Options.Parameters.Add("Value", eventArgs.Options.Value);
                // The hosted component reports edits through ValueChanged, and the closure writes
                // them back to Options.Value, which ConfirmModal later passes to CanSubmit and
                // OnSubmitted.
                eventArgs.Options.Parameters.Add("ValueChanged",
                    EventCallback.Factory.Create<object?>(this, (cV) =>
                    {
                        eventArgs.Options.Value = cV;
                    }));
                eventArgs.Options.Parameters.Add("Options", eventArgs.Options.InternalModal);

                _modals.Add(eventArgs.Options);
                // These delegates let code holding the options, such as the hosted component,
                // close the dialog through the same paths the buttons use.
                eventArgs.Options.Cancel = () => CancelModal(eventArgs.Options);
                eventArgs.Options.Submit = async () => await ConfirmModal(eventArgs.Options);
            }

            StateHasChanged();
        }

        private void CancelModal(ModalOptions options)
        {
            // Remove returns false when the modal is already gone, for example when Cancel arrives
            // after a successful Confirm. The callbacks and the task source are then not run
            // again.
            if (!_modals.Remove(options))
            {
                return;
            }
            StateHasChanged();
            options.OnCancel?.Invoke();
            options._taskSource.SetResult();
        }

        private async Task ConfirmModal(ModalOptions options)
        {
            _isConfirming = true;

            if (options.InternalModal.Reference != null)
            {
                // Validation through the form reference runs first; on failure the modal stays
                // open and only the spinner flag is cleared.
                if (!await options.InternalModal.Reference.Validate())
                {
                    _isConfirming = false;
                    return;
                }
            }

            // Checked after the await because the modal may have been cancelled while validation
            // was running.
            if (!_modals.Contains(options))
            {
                _isConfirming = false;
                return;
            }

            // CanSubmit sees the latest Value written by ValueChanged; returning false keeps the
            // dialog open.
            if (options.CanSubmit != null && !options.CanSubmit(options.Value))
            {
                _isConfirming = false;
                return;
            }

            // Removal comes before OnSubmitted and SetResult. A Submit or Cancel fired from inside
            // those callbacks then finds the modal gone and stops at the guards above.
            _modals.Remove(options);

            _isConfirming = false;
            StateHasChanged();
            options.OnSubmitted?.Invoke(options.Value);
            options._taskSource.SetResult();
        }

        private void OnCloseModal(ModalOptions modalOptions)
        {
            CancelModal(modalOptions);
        }

        private async Task OnSubmitModal(ModalOptions modalOptions)
        {
            await ConfirmModal(modalOptions);
        }

        public void Dispose()
        {
            // Unsubscribing stops the service's event from holding this component and re-rendering
            // it after disposal.
            ModalService.ModalOpened -= OnModalCreated;
        }
    }
}
