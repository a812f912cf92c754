/*
 * Staged order response with a string result and errors.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using System.Collections.Generic;
using System.Linq;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class StageOrderResponse : IResponse<string>
    {
        public string Result { get; set; }
        /// <summary>
        /// Depends only on Errors, not Result; assigning null to Errors makes this throw.
        /// </summary>
        public bool Success => !Errors.Any();
        public List<string> Errors { get; set; } = new List<string>();
    }
}
