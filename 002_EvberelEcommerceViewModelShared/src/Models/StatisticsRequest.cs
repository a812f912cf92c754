/*
 * Asks for statistics over a single StatisticsPeriod.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class StatisticsRequest
{
    public StatisticsPeriod Period { get; set; }
}
