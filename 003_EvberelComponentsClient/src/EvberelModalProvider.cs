/*
 * Hosts at most one modal at a time for the modal service. When the service raises ModalRequested,
 * the handler stores the request and its result TaskCompletionSource, then renders a Modal
 * wrapping a DynamicComponent and cascades a ModalInstance whose Close and Cancel route back here.
 * Closing first re-renders with the dismissing flag set; RemoveModal then completes the caller's
 * task and clears state after a delay. A new request arriving over an open modal replaces it and
 * gives the earlier caller a cancelled result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Evberel.Components.Shared;

namespace Evberel.Components.Client
{
    public class EvberelModalProvider : ComponentBase, IDisposable
    {
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IEvberelModalService _evberelModalService { get; set; }

        /// <summary>
        /// _request, _source and _instance are set together on a request and cleared together on
        /// removal; only _request having a value makes the modal render.
        /// </summary>
        private ModalRequest? _request;
        private TaskCompletionSource<ModalResult> _source;
        private ModalInstance _instance;
        /// <summary>
        /// True from the first close call until removal finishes or a new request arrives; while it
        /// is true, further close calls are no-ops.
        /// </summary>
        private bool _dismissing;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "data-context", "evberel-modal-provider");
            if (_request.HasValue)
            {
                builder.OpenComponent<CascadingValue<ModalInstance>>(2);
                builder.AddAttribute(3, "Value", _instance);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(modalBuilder =>
                {
                    modalBuilder.OpenComponent<Modal>(5);
                    modalBuilder.AddAttribute(6, "Dismissing", _dismissing);
                    modalBuilder.AddAttribute(7, "ModalInstance", _instance);
                    modalBuilder.AddAttribute(8, "ModalRequest", _request.Value);
                    modalBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<DynamicComponent>(10);
                        contentBuilder.AddAttribute(11, "Type", _request.Value.Component);
                        contentBuilder.AddAttribute(12, "Parameters", _request.Value.Parameters);
                        contentBuilder.CloseComponent();
                    }));
                    modalBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            _evberelModalService.ModalRequested += EvberelModalServiceOnModalRequested;
            base.OnInitialized();
        }

        private void EvberelModalServiceOnModalRequested(object sender, ModalRequestSource request)
        {
            var replaced = _dismissing ? null : _source;
            _source = request.Source;
            _request = request.Request;
            _dismissing = false;
            // Cancel and Close each bind to the CloseModal overload that matches the delegate type
            // of that property.
            _instance = new ModalInstance
            {
                Cancel = CloseModal,
                Close = CloseModal
            };
            StateHasChanged();
            // The replaced caller resumes last, so a modal it opens in turn is not overwritten.
            replaced?.TrySetResult(new ModalResult(null, true));
        }

        /// <summary>
        /// Cancel path: completes the caller with a null result and wasCancelled set to true.
        /// </summary>
        public void CloseModal() 
        {
            if(_dismissing)
                return;

            _dismissing = true;
            StateHasChanged();
            RemoveModal(null, true);
        }

        /// <summary>
        /// Close path: passes the modal's result through with wasCancelled set to false.
        /// </summary>
        private void CloseModal(object result)
        {
            if (_dismissing)
                return;

            _dismissing = true;
            StateHasChanged();
            RemoveModal(result, false);
        }

        private async void RemoveModal(object result, bool wasCancelled)
        {
            // The modal stays rendered in the dismissing state for 200 ms. Only then is the
            // caller's task completed and, unless a newer modal replaced it, the request cleared.
            var source = _source;
            await Task.Delay(200);
            source?.TrySetResult(new ModalResult(result, wasCancelled));
            if (_source != source)
                return;
            _request = null;
            _source = null;
            _instance = null;
            _dismissing = false;
            StateHasChanged();
        }

        /// <summary>
        /// Unsubscribes so the service stops calling into this provider after disposal.
        /// </summary>
        public void Dispose()
        {
            _evberelModalService.ModalRequested -= EvberelModalServiceOnModalRequested;
        }
    }
}
