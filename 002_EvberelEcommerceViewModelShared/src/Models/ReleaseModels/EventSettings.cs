/*
 * Whether sold-out and in-progress events are shown or bookable, and the messages for an empty
 * event day or series.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.ReleaseModels;

public class EventSettings
{
    public bool DisplaySoldOutEvents { get; set; }
    public bool AllowInProgressEventBooking { get; set; }
    public string EmptyEventDayMessaging { get; set; }
    public string EmptyEventSeriesMessaging { get; set; }
}
