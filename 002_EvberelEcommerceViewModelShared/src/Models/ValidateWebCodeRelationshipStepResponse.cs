/*
 * Single-field models for the web code entry step and the relationship selection step.
 */
using System.ComponentModel.DataAnnotations;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class WebCodeRelationshipValidationModel
    {
        /// <summary>
        /// Nullable, so Required catches a missing selection; a plain int would default to 0 and
        /// always pass.
        /// </summary>
        [Required(ErrorMessage = "A relationship is required to create a linked profile")]
        public int? RelationshipId { get; set; }
    }


    public class WebCodeValidationModel
    {
        [Required(ErrorMessage = "Please enter a valid webcode")]
        public string WebCode { get; set; }
    }
}
