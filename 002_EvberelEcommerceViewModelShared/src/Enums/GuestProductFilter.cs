namespace Evberel.Ecommerce.ViewModel.Shared.Enums;

/// <summary>
/// Values are implicit and ordered, so Active is 0 and Transferred is 3; All (4) applies no filter.
/// </summary>
public enum GuestProductFilter
{
    Active,
    InactiveExpired,
    PartiallyPaid,
    Transferred,
    All
}
