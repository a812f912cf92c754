namespace Evberel.Ecommerce.ViewModel.Shared.Models;

/// <summary>
/// A resort or region that statistics and leaderboards can be filtered by. Color is the hex colour
/// used for its chart series.
/// </summary>
public class LocationInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Color { get; set; }
}
