/*
 * Describes one component of a product being added, optionally tied to an event or an event
 * series.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

public class GenericProductComponentRequest
{
    public int CoreProductId { get; set; }
    public string ProductName { get; set; }
    public int? EventId { get; set; }
    public int? EventSeriesId { get; set; }
	public int? Quantity { get; set; }
    /// <summary>
    /// Computed: true when either id is set, so EventId 5 with no series gives true, and both null
    /// gives false.
    /// </summary>
    public bool IsReservation => EventId != null || EventSeriesId != null;
    public bool IsFixedStartDate { get; set; }
    public DateTime? FixedStartDate { get; set; }
}
