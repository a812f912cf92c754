/*
 * Records a basket line's id, its product type and whether it has reservations.
 */
using Evberel.Core.Constants;

namespace Evberel.Ecommerce.Client.Shared.Models;

public class LineType
{
    public string LineId { get; set; }
    public EProductType EProductType { get; set; }
    public bool HasReservations { get; set; }
}
