/*
 * Stores a color as hex text and red, green and blue components, with Constrast defaulting to
 * "white".
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Bootstrap;

public class ColorHexRgb
{
    public string Hex { get; set; }
    public int Red { get; set; }
    public int Green { get; set; }
    public int Blue { get; set; }
    public string Constrast { get; set; } = "white";
}
