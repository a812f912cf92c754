namespace Evberel.Ecommerce.ViewModel.Shared.Models.Product;

/// <summary>
/// A series of events booked as one. A null RemainingAvailability means unlimited.
/// </summary>
public class EventSeriesResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Free text, shown as given (for example "Saturdays 9am").
    /// </summary>
    public string Time { get; set; }
    public int? RemainingAvailability { get; set; }
    public bool Reservable { get; set; }
}
