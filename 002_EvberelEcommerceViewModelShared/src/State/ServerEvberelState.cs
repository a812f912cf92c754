/*
 * Supplies the state values that components read through IEvberelState. Only StoredValue, Basket
 * and ProductHandlerState are created up front. The other State properties stay null until a
 * caller assigns them. Callers such as UserService write to Basket and IsGuestValidState through
 * the interface.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.State.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

namespace Evberel.Ecommerce.ViewModel.Shared.State
{
    /// <summary>
    /// A server-side IEvberelState. Initialize and Reset do nothing here.
    /// </summary>
    public class ServerEvberelState : IEvberelState
    {
        public State<SimpleGuestProfile> AuthenticatedUserProfile { get; set; }
        public State<List<SimpleGuestProfile>> RelatedProfiles { get; set; }
        /// <summary>
        /// Starts at zero rather than with an empty container, so readers get 0m before anything is
        /// stored.
        /// </summary>
        public State<decimal> StoredValue { get; set; } = new State<decimal>(0m);
        public State<BasketInfo> Basket { get; set; } = new State<BasketInfo>();
        public State<ProductHandlerStateModel> ProductHandlerState { get; set; } = new State<ProductHandlerStateModel>();
        /// <summary>
        /// This property and the ones below have no initializer, so reading them before assignment
        /// gives null.
        /// </summary>
        public State<GuestProductsState> GuestProducts { get; set; }
        public State<bool> AnonymousGuestPurchase { get; set; }
        public State<bool> IsGuestValidState { get; set; }
        public State<bool> FailedToLoadBasket { get; set; }
        public State<GuestServicesMode> GuestServicesMode { get; set; }

        public Task Initialize()
        {
            
            // Returns a completed task, so awaiting callers continue at once.
            return Task.CompletedTask;
        }

        public void Reset()
        {
            
        }
    }
}
