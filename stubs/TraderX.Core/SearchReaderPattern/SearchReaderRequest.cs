// Stand-in for the maker's framework (TraderX.Core): one page of a server-side search.
using TraderX.Core.SearchReaderPattern.Models;

namespace TraderX.Core.SearchReaderPattern;

public class SearchReaderRequest
{
    public string SearchPattern { get; set; }

    public int? Skip { get; set; }

    public int Take { get; set; }

    public string SortBy { get; set; }

    public AppliedSearchAggregationFilter[] AppliedSearchAggregationFilters { get; set; }
}
