/*
 * A category reduced to its id and name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class ECategoryResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
