/*
 * Returns localized titles and messages for the warnings shown before removing a guest, a product,
 * stored value payments or addons. Each body picks a message from the reservation and tiered price
 * flags and fills {0} with the guest or product name.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Services
{
    public class WarningMessageService
    {
        private readonly IStringLocalizer<WarningMessageService> _localizer;

        public WarningMessageService(IStringLocalizer<WarningMessageService> localizer)
        {
            _localizer = localizer;
        }

        public string GetGuestRemovalWarningBody(string guestName, bool hasReservations)
        {
            if (hasReservations == false)
                return _localizer["If you remove {0} all their products will be removed. Do you wish to continue?", guestName].Value;
            else
                return _localizer["If you remove {0} all their products and reservations will be removed. Do you wish to continue?", guestName].Value;
        }

        public string GetGuestRemovalWarningHeader()
        {         
                return _localizer["Remove Guest?"].Value;
        }

        /// <summary>
        /// The first branch applies only without a reservation, so a line with a reservation gets
        /// the reservation message even when it is tiered priced.
        /// </summary>
        public string GetProductRemovalWarningBody(BasketLineInfo line, bool hasReservation)
        {
            if (!hasReservation && line.IsTieredPriceProduct)
                return _localizer["If you remove {0} this price may not be available later. Do you wish to continue?", line.ProductName].Value;
            else if (hasReservation)
                return _localizer["If you remove {0} the reservation may not be available later. Do you wish to continue?", line.ProductName].Value;
            else
                return _localizer["Are you sure you want to remove {0}?", line.ProductName].Value;
        }

        public string GetProductRemovalWarningHeader(BasketLineInfo line, bool hasReservation)
        {
            // A tiered line with a reservation gets the plain "Remove Product" title but the
            // reservation body.
            if (hasReservation && !line.IsTieredPriceProduct)
                return _localizer["Remove Product and Reservations?"].Value;
            else
                return _localizer["Remove Product"].Value;
        }

        public string GetStoredValueReversalWarningMessage()
        {
            return _localizer["All Stored Value payments will be removed"].Value;
        }

        public string GetAddonWarningBody()
        {
            return _localizer["Any addon products will also be removed."].Value;
        }
    }
}
