using Evberel.Components.Shared;
using System;
using System.Threading.Tasks;

namespace Evberel.Components.Client
{
    public class EvberelSlideOutService : IEvberelSlideOutService
    {

        
        /// <summary>
        /// Opening waits on the handler of SlideOutRequested to complete the task source; with no
        /// subscriber the task never finishes.
        /// </summary>
        public event EventHandler<SlideOutRequestSource> SlideOutRequested;
        public event EventHandler<SlideOutCloseRequest> SlideOutCloseRequested;

        /// <summary>
        /// Opens a slideout and returns the result of the slideout.
        /// </summary>
        /// <param name="request">The slideout request with the needed parameters of the slideout</param>
        public async Task<SlideOutResult> OpenAsync(SlideOutRequest request)
        {
            var slideOutTask = new TaskCompletionSource<SlideOutResult>();
            SlideOutRequested?.Invoke(this, new SlideOutRequestSource(slideOutTask, request));
            return await slideOutTask.Task;
        }

        /// <summary>
        /// Opens a slideout in a fire and forget state.
        /// </summary>
        /// <param name="request">The slideout request with the needed parameters of the slideout</param>
        public async void Open(SlideOutRequest request)
        {
            // async void: the caller cannot await this, and an exception raised while the
            // slide-out runs is not returned to the caller.
            await this.OpenAsync(request);
        }

        /// <summary>
        /// Force close a slideout
        /// </summary>
        public void ForceClose(SlideOutCloseRequest closeRequest)
        {
            // Nothing happens if no host has subscribed to SlideOutCloseRequested.
            SlideOutCloseRequested?.Invoke(this, closeRequest);
        }
    }
}
