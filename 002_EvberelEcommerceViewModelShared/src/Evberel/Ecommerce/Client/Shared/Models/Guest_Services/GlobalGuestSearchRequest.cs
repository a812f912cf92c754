/*
 * Holds the one text value sent as a guest search request.
 */
namespace Evberel.Ecommerce.Client.Shared.Models.Guest_Services
{
    public class GlobalGuestSearchRequest
    {
        public string GuestSearchString { get; set; }
    }
}
