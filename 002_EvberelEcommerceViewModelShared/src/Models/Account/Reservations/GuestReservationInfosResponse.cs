/*
 * Wraps a list of guest reservations. Success is computed rather than stored: it is true exactly
 * when Errors holds no entries, so adding any error marks the response failed.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Account.Reservations;

public class GuestReservationInfosResponse : IResponse<List<GuestReservationInfo>>
{
    public List<GuestReservationInfo> Result { get; set; }
    public bool Success => !Errors.Any();
    public List<string> Errors { get; set; } = new List<string>();
}
