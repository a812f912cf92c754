using TraderX.Core.Permissions;

namespace Evberel.Ecommerce.ViewModel.Shared;

/// <summary>
/// The group name ties these values to the permission checks for the Guest Services module.
/// </summary>
[PermissionGroup("GuestServices")]
public enum GuestServicesPermission
{
    /// <summary>
    /// At the moment, this is the single permission that is required to access the Guest Services module
    /// </summary>
    CanAccess,
}
