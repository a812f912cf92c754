using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// A glowing placeholder block of the given CSS size, shown where content is still loading.
/// </summary>
public partial class Skeleton
{
    /// <summary>
    /// Any CSS width, e.g. "100px" or "50%".
    /// </summary>
    [Parameter]
    public string Width { get; set; } = "100%";

    /// <summary>
    /// Any CSS height, e.g. "24px" or "50vh".
    /// </summary>
    [Parameter]
    public string Height { get; set; } = "1em";

    [Parameter]
    public string Class { get; set; }

    private string _style => $"width: {Width}; height: {Height};";
}
