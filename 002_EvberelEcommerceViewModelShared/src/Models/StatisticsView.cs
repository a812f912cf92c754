/*
 * Statistic measures: Meters is 0 and Runs is 1, by declaration order.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public enum StatisticsView
    {
        Meters,
        Runs
    }
}
