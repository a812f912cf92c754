// Stand-in for the maker's framework (TraderX.Core): the server's answer for a layout or slot.
using TraderX.Core.ContentManagement.Shared.Entities;

namespace TraderX.Core.ContentManagement.Shared.Models;

public class ContentResponse
{
    /// <summary>
    /// In render order; empty when nothing is placed there.
    /// </summary>
    public List<ComponentPlacement> Components { get; set; } = new();
}
