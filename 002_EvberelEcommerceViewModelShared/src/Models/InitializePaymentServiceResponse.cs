/*
 * Outcome of starting a payment service call: success and cancelled flags, collected errors and a
 * URL.
 */
using System.Collections.Generic;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class InitializePaymentServiceResponse
    {
        public bool Success { get; set; }
        public bool Cancelled { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
        public string Url { get; set; }
    }
}
