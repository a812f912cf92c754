/*
 * Wraps an order confirmation result with error messages.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class OrderConfirmationResponse : IResponse<OrderConfirmationInfo>
    {
        public OrderConfirmationInfo Result { get; set; }
        public List<string> Errors { get; set; }
        /// <summary>
        /// True only with a non-null Result and no errors; a null Errors list counts as none.
        /// </summary>
        public bool Success { get => (Errors is null || !Errors.Any()) && Result is not null; }
    }
}
