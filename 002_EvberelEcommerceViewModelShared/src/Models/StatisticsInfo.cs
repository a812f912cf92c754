namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// The signed-in guest's ski statistics for a period, per location.
/// </summary>
public class StatisticsInfo
{
    public List<LocationStatisticsInfo> Locations { get; set; } = new();
}
