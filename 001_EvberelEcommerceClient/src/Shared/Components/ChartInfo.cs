namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// A single-series chart as the page's createEvberelChart script draws it (sent as JSON with
/// these property names): one value per label, drawn in Color, with Label naming the unit of the
/// values axis.
/// </summary>
public class ChartInfo
{
    public List<string> Labels { get; set; } = new();
    public List<int> Values { get; set; } = new();
    public string Color { get; set; }
    public string Label { get; set; }
}
