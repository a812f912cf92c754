using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;

/// <summary>
/// One page of stored value transactions together with the current balance.
/// </summary>
public class StoredValueHistoryBalanceResponse
{
    public SearchResult<StoredValueResponse> Result { get; set; }
    public decimal StoredValueBalance { get; set; }
}
