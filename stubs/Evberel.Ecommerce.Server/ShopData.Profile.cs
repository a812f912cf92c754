// Stand-in for the shop's database behind the profile pages: the profile's select-list choices, the guest passes, and a user's billing address.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.ProfileOptions;

namespace Evberel.Ecommerce.Server;

public partial class ShopData
{
    /// <summary>
    /// The choices of the profile's select lists by list name (Heights, Weights, Abilities, Activities).
    /// </summary>
    public Dictionary<string, List<ProfileOption>> ProfileOptions { get; set; } = new();

    /// <summary>
    /// The passes a guest can add to their profile by the web code printed on them.
    /// </summary>
    public List<PassData> Passes { get; set; } = new();
}

public class PassData
{
    public string WebCode { get; set; }
    /// <summary>
    /// The guest the pass is given to; none while it is free.
    /// </summary>
    public string GuestReference { get; set; }
}

public partial class UserData
{
    public GuestBillingAddressInfo BillingAddress { get; set; }
}
