/*
 * String constants whose values equal their own names, shared so that code uses one spelling.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Constants;

public class CookieConstants
{
    public const string IsUpsellPresent = "IsUpsellPresent";
    public const string CoreLineInfo = "CoreLineInfo";
    public const string ReservationGuestId = "ReservationGuestId";
}
