// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: the window's inner size in CSS pixels.
namespace BlazorPro.BlazorSize;

public class BrowserWindowSize
{
    public int Width { get; set; }
    public int Height { get; set; }
}
