namespace Evberel.Ecommerce.ViewModel.Shared.Models.ProfileOptions;

/// <summary>
/// One choice of a profile select list (height, weight, ability, activity), keyed by list name in
/// GuestProfileOptionsInfo.ProfileOptions. Lists are shown in DisplayOrder.
/// </summary>
public class ProfileOption
{
    public int Id { get; set; }
    public string Description { get; set; }
    public int DisplayOrder { get; set; }
}
