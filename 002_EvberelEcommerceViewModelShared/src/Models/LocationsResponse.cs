/*
 * Gives Response<List<LocationInfo>> a concrete, non-generic type name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class LocationsResponse : Response<List<LocationInfo>>
{
}
