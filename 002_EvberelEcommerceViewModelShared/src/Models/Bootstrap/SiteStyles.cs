namespace Evberel.Ecommerce.ViewModel.Shared.Models.Bootstrap;

public class SiteStyles
{
    /// <summary>
    /// Null leaves the radius unset.
    /// </summary>
    public int? BorderRadius { get; set; }
    public string Font { get; set; }
    /// <summary>
    /// All dictionaries here are null until assigned, so check them before indexing.
    /// </summary>
    public Dictionary<string, string> ColorPalette { get; set; } // Things like primary, secondary, success, warning, etc.

	public Dictionary<string, string> PrimaryColorShades { get; set; } // Shades/opacity for combination of light/dark colors... This is for primary/secondary/etc.
	public Dictionary<string, string> SecondaryColorShades { get; set; } // Shades/opacity for combination of light/dark colors... This is for primary/secondary/etc.
    public Dictionary<string, string> TertiaryColorShades { get; set; } // Shades/opacity for combination of light/dark colors... This is for primary/secondary/etc.
}
