/*
 * A single switch, AllowSelfAssignPass, for whether a guest may assign a pass to themselves.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class GuestPassSettings
{
    public bool AllowSelfAssignPass { get; set; }
}
