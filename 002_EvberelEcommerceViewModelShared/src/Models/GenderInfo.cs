/*
 * A selectable gender option: its id and display name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class GenderInfo
    {
        public int GenderId { get; set; }
        public string DisplayName { get; set; }
    }
}
