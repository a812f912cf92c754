// Stand-in for the shop's guest and statistics services: guests found by web code, a user's friends and family, and skiing statistics and leaderboards computed from the recorded activity.
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.Server;

public partial class ShopStore
{
    /// <summary>
    /// Everyone the shop knows: the users who sign in here and the other guests.
    /// </summary>
    private IEnumerable<Person> People =>
        _data.Users.Select(u => new Person(u.Profile, u.Activity))
            .Concat(_data.Guests.Select(g => new Person(g.Profile, g.Activity)))
            .Where(p => p.Profile?.CoreGuestId != null);

    public SimpleGuestProfile FindGuest(int coreGuestId) => People.FirstOrDefault(p => p.Profile.CoreGuestId == coreGuestId)?.Profile;

    // ---- Web codes and friends and family

    /// <summary>
    /// The guest whose pass carries this code (their active pass, or a pass given to them), with their
    /// details masked; an unknown code is not valid.
    /// </summary>
    public FindGuestByWebCodeResponse FindGuestByWebCode(string webCode)
    {
        var code = webCode?.Trim();
        var given = _data.Passes.FirstOrDefault(p => p.GuestReference != null && string.Equals(p.WebCode, code, StringComparison.OrdinalIgnoreCase))?.GuestReference;
        var person = string.IsNullOrEmpty(code) ? null : People.FirstOrDefault(p =>
            string.Equals(p.Profile.ActivePassCode, code, StringComparison.OrdinalIgnoreCase) || (given != null && p.Profile.GuestReference == given));
        if (person == null)
            return new FindGuestByWebCodeResponse { WebCodeValid = false };
        var profile = person.Profile;
        return new FindGuestByWebCodeResponse
        {
            WebCodeValid = true,
            GuestId = profile.CoreGuestId,
            MaskedGuestDetails = new MaskedGuestDetails
            {
                FirstName = profile.FirstName,
                LastName = Mask(profile.LastName, 1),
                DateOfBirth = profile.DateOfBirth is { } born ? $"**/**/{born.Year}" : null,
                Email = MaskEmail(profile.ContactEmail),
                PhoneNumber = profile.PhoneNumber is { Length: > 3 } phone ? new string('*', phone.Length - 3) + phone[^3..] : null
            }
        };
    }

    public List<GuestAssociateInfo> Associates(UserData user)
    {
        lock (user)
            return user.Associates.Select(Associate).Where(a => a != null).ToList();
    }

    /// <summary>
    /// Adds another guest to the user's friends and family, or changes the relationship of one already there.
    /// </summary>
    public (GuestAssociateInfo Associate, string Error) SetRelationship(UserData user, GuestRelationshipRequest request)
    {
        if (FindGuest(request.ToGuestId) == null || request.ToGuestId == user.Profile.CoreGuestId)
            return (null, "That guest cannot be added.");
        if (RelationshipType(request.RelationshipTypeId) == null)
            return (null, "Choose a relationship.");
        lock (user)
        {
            var associate = user.Associates.FirstOrDefault(a => a.GuestId == request.ToGuestId);
            if (associate == null)
                user.Associates.Add(associate = new AssociateData { GuestId = request.ToGuestId });
            associate.RelationshipTypeId = request.RelationshipTypeId;
            return (Associate(associate), null);
        }
    }

    public bool DeleteRelationship(UserData user, int toGuestId)
    {
        lock (user)
            return user.Associates.RemoveAll(a => a.GuestId == toGuestId) > 0;
    }

    private GuestAssociateInfo Associate(AssociateData associate)
    {
        if (FindGuest(associate.GuestId) is not { } profile)
            return null;
        return new GuestAssociateInfo
        {
            Name = profile.FullName,
            // The associate's own details, not their sign-in or account settings.
            Profile = new SimpleGuestProfile
            {
                GuestReference = profile.GuestReference, CoreGuestId = profile.CoreGuestId, FirstName = profile.FirstName, LastName = profile.LastName,
                Gender = profile.Gender, ContactEmail = profile.ContactEmail, PhoneNumber = profile.PhoneNumber, DateOfBirth = profile.DateOfBirth,
                Available = true, IsAssociate = true
            },
            RelationshipTypeId = associate.RelationshipTypeId,
            RelationshipTypeDescription = RelationshipType(associate.RelationshipTypeId)?.Description
        };
    }

    private Relationship RelationshipType(int id) => _data.Settings.Relationships?.FirstOrDefault(r => r.Id == id);

    internal static string Mask(string text, int keep) =>
        string.IsNullOrEmpty(text) || text.Length <= keep ? text : text[..keep] + new string('*', text.Length - keep);

    internal static string MaskEmail(string email)
    {
        var at = email?.IndexOf('@') ?? -1;
        return at < 1 ? Mask(email, 1) : Mask(email[..at], 1) + email[at..];
    }

    // ---- Statistics and leaderboards

    public List<LocationInfo> Regions() => _data.Statistics.Regions;

    /// <summary>
    /// The user's skiing per resort and day within the period.
    /// </summary>
    public StatisticsInfo Statistics(UserData user, StatisticsPeriod period)
    {
        var days = InPeriod(user.Activity, period).ToList();
        return new StatisticsInfo
        {
            Locations = Regions().Select(region => new LocationStatisticsInfo
            {
                Id = region.Id,
                Statistics = days.Where(a => a.RegionId == region.Id).OrderBy(a => a.DayOffset)
                    .Select(a => new StatisticInfo { DateTime = _today.AddDays(a.DayOffset), Vertical = a.Vertical, NumberOfRuns = a.Runs })
                    .ToList()
            }).ToList()
        };
    }

    /// <summary>
    /// The guests who share their statistics, ranked by vertical metres or runs within the period at
    /// the chosen resorts (all when none is named); only a user who shares sees the boards.
    /// </summary>
    public LeaderboardGroupInfo Leaderboard(UserData user, LeaderboardRequest request)
    {
        var group = new LeaderboardGroupInfo { AuthorizedToViewLeaderboard = user.Profile.HasPublicStatistics == true, Locations = Regions() };
        if (!group.AuthorizedToViewLeaderboard)
            return group;
        var sharing = People.Where(p => p.Profile.HasPublicStatistics == true).ToList();
        HashSet<int?> family;
        lock (user)
            family = user.Associates.Select(a => (int?)a.GuestId).Append(user.Profile.CoreGuestId).ToHashSet();
        group.GlobalLeaderboard = Board(sharing, user, request);
        group.AssociateLeaderboard = Board(sharing.Where(p => family.Contains(p.Profile.CoreGuestId)), user, request);
        return group;
    }

    /// <summary>
    /// The user agrees to share their statistics; the answer is the season's leaderboard at every resort.
    /// </summary>
    public LeaderboardGroupInfo ShareStatistics(UserData user)
    {
        user.Profile.HasPublicStatistics = true;
        return Leaderboard(user, new LeaderboardRequest { Period = StatisticsPeriod.CurrentSeason });
    }

    private LeaderboardInfo Board(IEnumerable<Person> people, UserData user, LeaderboardRequest request)
    {
        var regions = request.LocationIds?.Count > 0 ? request.LocationIds : Regions().Select(r => r.Id).ToList();
        var rows = people.Select(person =>
        {
            var days = InPeriod(person.Activity, request.Period).Where(a => regions.Contains(a.RegionId)).ToList();
            return new LeaderboardItemInfo
            {
                GuestName = person.Profile.FullName,
                IsCurrentGuest = person.Profile.CoreGuestId == user.Profile.CoreGuestId,
                Days = days.Select(a => a.DayOffset).Distinct().Count(),
                Vertical = days.Sum(a => a.Vertical),
                NumberOfRuns = days.Sum(a => a.Runs)
            };
        })
            .Where(r => r.Days > 0)
            .OrderByDescending(r => request.SortBy == LeaderboardSort.Runs ? r.NumberOfRuns : r.Vertical)
            .ThenBy(r => r.GuestName)
            .ToList();
        for (var i = 0; i < rows.Count; i++)
            rows[i].Rank = i + 1;
        return new LeaderboardInfo { Items = rows };
    }

    /// <summary>
    /// The activity within a period, as day offsets from today: the season runs from the data file's
    /// season start to today, and the last season is the year before it.
    /// </summary>
    private IEnumerable<ActivityData> InPeriod(IEnumerable<ActivityData> activity, StatisticsPeriod period)
    {
        var seasonStart = _data.Statistics.SeasonStartDayOffset;
        var (from, to) = period switch
        {
            StatisticsPeriod.Today => (0, 0),
            StatisticsPeriod.Yesterday => (-1, -1),
            StatisticsPeriod.Last7Days => (-6, 0),
            StatisticsPeriod.Last30Days => (-29, 0),
            StatisticsPeriod.LastSeason => (seasonStart - 365, seasonStart - 1),
            _ => (seasonStart, 0)
        };
        return (activity ?? Enumerable.Empty<ActivityData>()).Where(a => a.DayOffset >= from && a.DayOffset <= to);
    }

    private record Person(SimpleGuestProfile Profile, List<ActivityData> Activity);
}
