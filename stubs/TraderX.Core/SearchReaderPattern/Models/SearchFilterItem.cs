// Stand-in for the maker's framework (TraderX.Core): one value of a search filter.
namespace TraderX.Core.SearchReaderPattern.Models;

public class SearchFilterItem
{
    public string Name { get; set; }

    public bool Applied { get; set; }
}
