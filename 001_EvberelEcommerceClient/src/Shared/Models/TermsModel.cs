/*
 * Binds the checkout terms form. It holds the optional marketing and disclosure answers, the
 * agreement checkbox, the flags that make each one mandatory, and the disclosure message text.
 */
using Evberel.Core.Validation;
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.Client.Shared.Models
{
    public class TermsModel
    {
        /// <summary>
        /// The flag names are given as string literals, so they must keep matching the property
        /// names below.
        /// </summary>
        [RequiredIf("MarketingMandatory", true, ErrorMessage = "Please select your marketing preference.")]
        public bool? MarketingSignup { get; set; }
        /// <summary>
        /// The name of DisclosureValidationMessage is passed instead of fixed error text.
        /// </summary>
        [RequiredIfAndMatchValue("DisclosureStatementMandatory", true, true, nameof(DisclosureValidationMessage))]
        public bool? DisclosureStatement { get; set; }

        public bool MarketingMandatory { get; set; }
        public bool DisclosureStatementMandatory { get; set; }
        public bool TermsandConditionsMandatory { get; set; }
        public string DisclosureValidationMessage { get; set; }


        [RequiredIfAndMatchValue("TermsandConditionsMandatory", true, true, ErrorMessage = "Please confirm you have read the Terms & Conditions and the Privacy Policy.")]
        public bool? Agree { get; set; } = false;
    }
}
