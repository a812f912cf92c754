namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The statistics recorded at one location; Id is the location's id.
/// </summary>
public class LocationStatisticsInfo
{
    public int Id { get; set; }
    public List<StatisticInfo> Statistics { get; set; } = new();
}
