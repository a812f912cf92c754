/*
 * Lists the product kinds; None comes first and is the default value of 0.
 */
namespace Evberel.Core.Constants;

public enum EProductType
{
    None,
    Standard,
    Event,
    EventSeries,
    Booking,
    Seat,
    Package,
    Membership,
    TicketPass,
    TicketProduct,
    Experience,
    Service,
    Transport,
    AddOn,
    Extra,
    RequiredProduct,
    OrderLevelRequiredProduct,
}
