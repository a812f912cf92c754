/*
 * The information text for profile statistics, plus the text, button label and navigation link of
 * its friends-and-family part.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class GuestProfileTextSettings
{
    public string StatisticsInformationText { get; set; }
    public string StatisticsFriendsAndFamilyText { get; set; }
    public string StatisticsFriendsAndFamilyButtonText { get; set; }
    public string StatisticsFriendsAndFamilyNavigationLink { get; set; }
}
