using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// A section of a guest's checkout card (guest, renter details, questions) with a status mark:
/// a ticked circle once the section is complete, an empty circle until then.
/// </summary>
public partial class SelectionCard
{
    private const string CompleteIconMarkup = "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>\r\n  <path fill=\"currentColor\" d=\"M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954\"/>";
    private const string IncompleteIconMarkup = "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>";

    [Parameter]
    public bool IsSelectionComplete { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }
}
