namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// One recorded entry: vertical metres and number of runs at a point in time.
/// </summary>
public class StatisticInfo
{
    public DateTime DateTime { get; set; }
    public int Vertical { get; set; }
    public int NumberOfRuns { get; set; }
}
