/*
 * Describes a rental option with its name, daily cost text, description, category and selection
 * flag.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class Rental
{
    public string Name { get; set; }
    public string CostPerDay { get; set; }
    public bool Selected { get; set; }
    public string Description { get; set; }
    public string Category { get; set; }
}
