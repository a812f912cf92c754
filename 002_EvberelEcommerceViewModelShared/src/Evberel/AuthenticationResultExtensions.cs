/*
 * Checks whether an authentication result lists a permission. The enum overload needs an exact
 * fully qualified entry. The string overload treats a null or empty request as granted, and
 * otherwise accepts an exact match or a match on a dotted suffix.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TraderX.Core.UserAuthenticationModule.Shared.Models;

namespace Evberel;

[ExcludeFromCodeCoverage]
public static class AuthenticationResultExtensions
{
    /// <summary>
    /// See if the current authentication has the permission.
    /// </summary>
    public static bool HasPermission<TEnum>(this AuthenticationResult state, TEnum permission)
        where TEnum : Enum
    {
        return state.Permissions.Contains(typeof(TEnum).FullName + "." + permission);
    }

    /// <summary>
    /// See if the current authentication has the permission.
    /// </summary>
    public static bool HasPermission(this AuthenticationResult state, string permission)
    {
        return string.IsNullOrEmpty(permission) || state.Permissions.Any(p => IsPermissionMatch(p, permission));
    }

    private static bool IsPermissionMatch(string granted, string permission)
    {
        // Null grants never match. A granted "A.Perms.Edit" matches "Edit" or "Perms.Edit" but not
        // "dit", because the dot is required.
        return granted != null &&
               (string.Equals(granted, permission, StringComparison.Ordinal) ||
                granted.EndsWith("." + permission, StringComparison.Ordinal));
    }
}
