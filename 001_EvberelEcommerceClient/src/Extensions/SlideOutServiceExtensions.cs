using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;

namespace Evberel.Ecommerce.Client.Extensions
{
    public static class SlideOutServiceExtensions
    {
        /// <summary>
        /// Opens the basket in the side panel without waiting for it to close.
        /// </summary>
        public static void OpenBasketSlideOut(this IEvberelSlideOutService slideOutService)
        {
            slideOutService.Open(new SlideOutRequest(typeof(BasketSlideout)));
        }
    }
}
