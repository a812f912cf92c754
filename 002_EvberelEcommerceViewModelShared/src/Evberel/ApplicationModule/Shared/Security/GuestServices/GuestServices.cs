namespace Evberel.ApplicationModule.Shared.Security.GuestServices;

/// <summary>
/// Guest Services permissions, checked with AuthenticationResult.HasPermission.
/// </summary>
public enum GuestServices
{
    Read,
}
