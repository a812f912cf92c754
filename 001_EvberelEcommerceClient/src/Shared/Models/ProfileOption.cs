/*
 * Represents a selectable person, built from either a profile id or a guest reference, together
 * with a display name.
 */
using System;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class ProfileOption
{
    public ProfileOption(int profileId, string displayName)
    {
        //So that the value is unique
        Id = Guid.NewGuid().ToString();
        // Each constructor sets only one of ProfileId and GuestReference, and the other stays
        // null.
        ProfileId = profileId;
        DisplayName = displayName;
    }
    public ProfileOption(Guid? guestReference, string displayName)
    {
        //So that the value is unique
        Id = Guid.NewGuid().ToString();
        GuestReference = guestReference;
        DisplayName = displayName;
    }

    public string Id { get; set; }
    public string DisplayName { get; set; }
    public Guid? GuestReference { get; set; }
    public int? ProfileId { get; set; }
}
