namespace Evberel.ApplicationModule.Shared.Security.GuestServices;

/// <summary>
/// Guest Services permissions on guests' orders, checked with AuthenticationResult.HasPermission.
/// </summary>
public enum Orders
{
    Read,
    View,
}
