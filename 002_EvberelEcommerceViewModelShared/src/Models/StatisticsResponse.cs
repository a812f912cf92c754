/*
 * Gives Response<StatisticsInfo> a concrete, non-generic type name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class StatisticsResponse : Response<StatisticsInfo>
{
}
