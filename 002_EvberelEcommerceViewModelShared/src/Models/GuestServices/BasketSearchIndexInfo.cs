namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

/// <summary>
/// A guest basket as returned by the guest services basket search. No member is read by the
/// client yet.
/// </summary>
public class BasketSearchIndexInfo
{
}
