/*
 * Carries core product ids; the list starts empty rather than null.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class EProductAgeGroupRequest
{
    public List<int> CoreProductIds { get; set; } = new();
}
