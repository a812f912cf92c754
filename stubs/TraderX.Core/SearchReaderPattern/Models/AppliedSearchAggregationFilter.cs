// Stand-in for the maker's framework (TraderX.Core): a filter applied to one search aggregation.
namespace TraderX.Core.SearchReaderPattern.Models;

public class AppliedSearchAggregationFilter
{
    public string Key { get; set; }

    public SearchFilterItem[] Items { get; set; }
}
