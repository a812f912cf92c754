// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: ready-made media query texts (Bootstrap breakpoints).
namespace BlazorPro.BlazorSize;

public static class Breakpoints
{
    /// <summary>
    /// Bootstrap's md range: 768px up to just under 992px.
    /// </summary>
    public const string OnlyMedium = "(min-width: 768px) and (max-width: 991.98px)";
}
