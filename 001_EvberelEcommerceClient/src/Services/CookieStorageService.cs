/*
 * Wraps an ICookieStorage with typed get, set and remove calls for a fixed set of cookie keys, so
 * callers never spell the key strings themselves. Each group of set, get and remove methods shares
 * one key, while the basket getter only reads.
 */
using TraderX.Core.Shared.Serialization;
using Evberel.Ecommerce.ViewModel.Shared.Models;

namespace Evberel.Ecommerce.Client.Services
{

    public class CookieStorageService
    {
        private readonly ICookieStorage _cookieStorage;

        public CookieStorageService(ICookieStorage cookieStorage)
        {
            _cookieStorage = cookieStorage;
        }

        public bool GetIsUpsellPresent()
        {
            // What comes back for a key that was never set is decided by ICookieStorage, not by
            // this class.
            return _cookieStorage.GetItem<bool>("IsUpsellPresent");
        }

        public void SetUpSellPresent(bool isUpsellPresent)
        {
            _cookieStorage.SetItem("IsUpsellPresent", isUpsellPresent);
        }

        public void RemoveUpSellPresent()
        {
            _cookieStorage.RemoveItem("IsUpsellPresent");
        }

        /// <summary>
        /// Get and remove use the same "CoreLineInfo" key, so a later set replaces any earlier line
        /// info.
        /// </summary>
        public void SetReservationLineInfo(CoreOrderLineInfo orderLineInfo)
        {
            _cookieStorage.SetItem("CoreLineInfo", orderLineInfo);
        }

        public CoreOrderLineInfo GetReservationLineInfo()
        {
            return _cookieStorage.GetItem<CoreOrderLineInfo>("CoreLineInfo");
        }

        public void RemoveReservationLineInfo()
        {
            _cookieStorage.RemoveItem("CoreLineInfo");
        }

        public void SetReservationGuestId(int guestId)
        {
            _cookieStorage.SetItem("ReservationGuestId", guestId);
        }

        public void RemoveReservationGuestId()
        {
            _cookieStorage.RemoveItem("ReservationGuestId");
        }

        public int GetReservationGuestId()
        {
            return _cookieStorage.GetItem<int>("ReservationGuestId");
        }
        /// <summary>
        /// Reads the string stored under "gs-basket-tracking-id"; this class offers no setter or
        /// remover for that key.
        /// </summary>
        public string GetBasketEditingState()
        {
            var basketTrackingId = _cookieStorage.GetItem<string>("gs-basket-tracking-id");
            return basketTrackingId;
        }
    }
}
