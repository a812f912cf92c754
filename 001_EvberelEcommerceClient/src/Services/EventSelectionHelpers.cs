/*
 * Static date helpers for event selection. One checks a candidate event against the events chosen
 * for other products and reports Selected for the same id, Clash for an overlapping time range,
 * and UnSelected otherwise; another tests whether now falls inside a range.
 */
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.Client.Pages.Shop.ProductSelection;

namespace Evberel.Ecommerce.Client.Services;
public class EventSelectionHelpers
{
    public static (bool, EventSelectorStates) EventWithDatesExistsInLastSelectedEvents(  Dictionary<int, EventSelection> eventSelections,
            DateTime startDate, DateTime endDate, int coreProductId, int eventResponseId)
    {
        // The entry for coreProductId is skipped, so an event is never compared with its own
        // product's choice.
        var lastSelectedEvents = eventSelections.Where(kvp => kvp.Key != coreProductId);

        foreach (var keyValuePair in lastSelectedEvents)
        {
            var multiEvent = keyValuePair.Value.Event;
            // Events missing either time are ignored, even when their id matches.
            if (multiEvent is { StartTime: not null, EndTime: not null })
            {
                var multiStartTime = multiEvent.StartTime.Value;
                var multiEndTime = multiEvent.EndTime.Value;

                // The id test runs before the overlap test, so the same event reads Selected
                // rather than Clash; the first hit in dictionary order wins.
                if (multiEvent.Id == eventResponseId)
                {
                    return (true, EventSelectorStates.Selected);
                }

                if (AreDateRangesIntersecting(multiStartTime, multiEndTime, startDate, endDate))
                {
                    return (true, EventSelectorStates.Clash);
                }
            }
        }
        return (false, EventSelectorStates.UnSelected);
    }

    private static bool AreDateRangesIntersecting(DateTime firstEventStart, DateTime firstEventEnd,
        DateTime secondEventStart, DateTime secondEventEnd)
    {
        // Strict comparisons let back-to-back ranges pass: 10:00–11:00 against 11:00–12:00 gives
        // 10<12 true but 11<11 false, so there is no clash.
        return firstEventStart < secondEventEnd && secondEventStart < firstEventEnd;
    }

    public static bool IsEventInProgress(DateTime startDate, DateTime endDate)
    {
        var now = DateTime.Now;
        // Both ends are inclusive and are compared with local time.
        return now >= startDate && now <= endDate;
    }
}
