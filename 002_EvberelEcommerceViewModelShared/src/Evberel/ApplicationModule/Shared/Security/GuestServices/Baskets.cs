namespace Evberel.ApplicationModule.Shared.Security.GuestServices;

/// <summary>
/// Guest Services permissions on guests' baskets, checked with AuthenticationResult.HasPermission.
/// </summary>
public enum Baskets
{
    Read,
    View,
    Finalize,
}
