/*
 * Carries search inputs: adult and child counts, check-in/check-out text, lesson, rental and
 * transport choice.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class SearchObject
{
    public int Adults { get; set; }
    public int Children { get; set; }
    public string CheckinCheckout { get; set; }
    public string Lesson { get; set; }
    public string Rental { get; set; }
    public bool Transport { get; set; }
}
