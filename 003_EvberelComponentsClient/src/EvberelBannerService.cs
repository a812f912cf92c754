using Evberel.Components.Shared;
using System;

namespace Evberel.Components.Client
{
    /// <summary>
    /// This service is used to call the evberel banner. And is already injectable 
    /// </summary>
    public class EvberelBannerService : IEvberelBannerService
    {

        public event EventHandler<BannerRequestSource> BannerRequested;
        private readonly IEvberelBannerDisplayTimeService _displayTimeService;

        public EvberelBannerService(IEvberelBannerDisplayTimeService displayTimeService)
        {
            _displayTimeService = displayTimeService;
        }

        /// <summary>
        /// Opens a banner that is defined in the banner request.
        /// </summary>
        /// <param name="request">The banner request with the needed setting settings that need to be applied</param>
        public void Open(BannerRequest request)
        {
            // The banner is only shown if something has subscribed to BannerRequested; with no
            // subscriber the request is dropped silently.
            BannerRequested?.Invoke(this, new BannerRequestSource(request));
        }

        /// <summary>
        /// Opens a banner that is defined in the banner request.
        /// </summary>
        /// <param name="message">The message that needs to be set on the banner</param>
        /// <param name="bannerVariant">The variant of the banner</param>
        public void Open(string message, BannerVariant bannerVariant = BannerVariant.Primary)
        {
            // The display time is read on each call, so a change in the display time service
            // applies to the next banner opened.
            int defaultTimeInMilliseconds = _displayTimeService.GetDefaultTimeInMilliseconds();
            this.Open(new BannerRequest(message, bannerVariant, defaultTimeInMilliseconds));
        }

        /// <summary>
        /// Opens a banner that stays for the given number of milliseconds.
        /// </summary>
        public void Open(string message, BannerVariant bannerVariant, int timeout)
        {
            this.Open(new BannerRequest(message, bannerVariant, timeout));
        }
    }
}
