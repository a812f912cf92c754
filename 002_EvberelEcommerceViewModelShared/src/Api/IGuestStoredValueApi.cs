/*
 * Stored value contract: stage a top-up order, read balances as decimals for the guest or for an
 * associate by id, page through history with the balance, and check by order id for an outstanding
 * transaction.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.StoredValue;
using TraderX.Core.SearchReaderPattern;

namespace Evberel.Ecommerce.ViewModel.Shared.Api;

public interface IGuestStoredValueApi
{
    Task<StageStoredValueResponse> StageTopUpOrder(StageStoredValueRequest request);
    Task<decimal> GetStoredValueBalance();
    Task<decimal> GetAssociateStoredValueBalance(int id);
    Task<StoredValueHistoryBalanceResponse> GetStoredValueHistoryAndBalance(SearchReaderRequest request);
    Task<bool> CheckIfOutstandingWorldlineTransaction(string orderId);
}
