/*
 * The display name, help text and description text shown for web codes.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

public class WebCodeSettings
{
    public string WebCodeDisplayName { get; set; }
    public string WebCodeHelpText { get; set; }
    public string WebCodeDescriptionText { get; set; }
}
