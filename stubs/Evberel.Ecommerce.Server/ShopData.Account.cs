// Stand-in for the shop's database behind its server: the seed file's account data (guests who do not sign in here, resorts and skiing activity, waivers, friends and family).
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Waivers;

namespace Evberel.Ecommerce.Server;

public partial class ShopData
{
    /// <summary>
    /// Guests who do not sign in here: found by web code, added as friends and family, ranked on the leaderboard.
    /// </summary>
    public List<GuestData> Guests { get; set; } = new();

    public StatisticsData Statistics { get; set; } = new();

    public List<WaiverTemplateData> WaiverTemplates { get; set; } = new();
}

public partial class UserData
{
    public List<ActivityData> Activity { get; set; } = new();
    public List<AssociateData> Associates { get; set; } = new();
    /// <summary>
    /// The waivers issued to the user to sign (for themselves or a guest they bought for), signed or not.
    /// </summary>
    public List<WaiverData> Waivers { get; set; } = new();
}

/// <summary>
/// A guest found by the web code of their pass (their profile's ActivePassCode).
/// </summary>
public class GuestData
{
    public SimpleGuestProfile Profile { get; set; }
    public List<ActivityData> Activity { get; set; } = new();
}

/// <summary>
/// One day's skiing at a resort, recorded by the lifts. Its day is counted from the day the server starts.
/// </summary>
public class ActivityData
{
    public int DayOffset { get; set; }
    public int RegionId { get; set; }
    public int Vertical { get; set; }
    public int Runs { get; set; }
}

public class StatisticsData
{
    /// <summary>
    /// The first day of the current season, counted from the day the server starts; the last season is the year before it.
    /// </summary>
    public int SeasonStartDayOffset { get; set; }

    /// <summary>
    /// The resorts statistics are recorded at, each with its chart colour.
    /// </summary>
    public List<LocationInfo> Regions { get; set; } = new();
}

/// <summary>
/// A friend or family member of a user: another guest by id, with the relationship type of the site settings.
/// </summary>
public class AssociateData
{
    public int GuestId { get; set; }
    public int RelationshipTypeId { get; set; }
}

public class WaiverTemplateData
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Html { get; set; }
    public bool NameConfirmationRequired { get; set; }
    /// <summary>
    /// Text the signer must type to confirm, when set.
    /// </summary>
    public string ConfirmationText { get; set; }
    public bool SignatureImageRequired { get; set; }
}

/// <summary>
/// A waiver issued for a guest (the user or someone they bought for); it is signed when SignedDayOffset is set.
/// </summary>
public class WaiverData
{
    public int Id { get; set; }
    public int TemplateId { get; set; }
    public int SubjectGuestId { get; set; }
    public WaiverSigningPermission SigningPermission { get; set; }
    public int IssuedDayOffset { get; set; }
    public int? SignedDayOffset { get; set; }
    public string SignerName { get; set; }
}
