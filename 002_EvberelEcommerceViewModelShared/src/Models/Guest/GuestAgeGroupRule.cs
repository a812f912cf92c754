/*
 * Defines an age group with an id, a description, a display order and an age band in months, where
 * either bound may be null.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest
{
    public class GuestAgeGroupRule
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int DisplayOrder { get; set; }
        public int? MinimumAgeInMonths { get; set; }
        public int? MaximumAgeInMonths { get; set; }
    }
}
