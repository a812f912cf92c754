namespace Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;

/// <summary>
/// Guest services (operator) mode as kept in local storage and app state. Null when the mode is
/// off; UUID is the user id of the operator who switched it on.
/// </summary>
public class GuestServicesMode
{
    public bool Enabled { get; set; }
    public string UUID { get; set; }
}
