using System.Collections.Generic;
using System.Linq;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    /// <summary>
    /// Internal struture for parsing the broad messages, which CoreBusiness returns into 
    /// a common interface understood by the UI/Callers
    /// </summary>
    public class PaymentResponse : IResponse<string>
    {
        public string Result { get; set; }

        public List<string> Errors { get; set; } = new List<string>();

        /// <summary>
        /// Reads only Errors, so FromResult(CancelResult) still reports Success. If Errors is set
        /// to null, this throws.
        /// </summary>
        public bool Success => !Errors.Any();
        public const string CancelResult = "Cancel";
        public const string ErrorResult = "Error";

        public static PaymentResponse FromError(string error)
        {
            // Adds to the default list, so even a null error makes Success false.
            return new PaymentResponse() {Errors = {error}};
        }

        public static PaymentResponse FromResult(string result)
        {
            return new PaymentResponse() { Result = result };
        }
    }
}
