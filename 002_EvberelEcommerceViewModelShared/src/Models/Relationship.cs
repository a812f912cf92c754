/*
 * A relationship option: numeric id and description.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class Relationship
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
