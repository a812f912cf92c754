using Evberel.Components.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evberel.Components.Client
{
    /// <summary>
    /// This service is used to open an modal. And is already injectable 
    /// </summary>
    public class EvberelModalService : IEvberelModalService
    {

        public event EventHandler<ModalRequestSource> ModalRequested;

        /// <summary>
        /// Opens a modal and returns the result of the modal.
        /// </summary>
        /// <param name="request">The modal request with the needed parameters of the modal.</param>
        public async Task<ModalResult> Open(ModalRequest request)
        {
            // The returned task finishes only when the handler completes this source; with no
            // subscriber to ModalRequested it never finishes.
            var modalSource = new TaskCompletionSource<ModalResult>();
            ModalRequested?.Invoke(this, new ModalRequestSource(modalSource, request));
            return await modalSource.Task;
        }

        public void OpenErrorModal(string title, string errorMessage, string actionText)
        {
            // The task is not awaited, so this returns at once and the modal result is ignored.
            Open(new ModalRequest
            (
                modalType: typeof(ActionModal),
                autoClose: true,
                preventCloseByOutsideClick: false,
                modalParameters: new Dictionary<string, object>
                {
                    {"Title", title},
                    {"Content", errorMessage},
                    {"HideCancel", true},
                    {"ActionText", actionText}
                }
                , isFullSize: false
            ));
        }
    }
}
