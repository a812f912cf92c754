/*
 * Pairs the text shown for a breadcrumb with the route it links to.
 */
namespace Evberel.Ecommerce.Client.Shared.Models;

public class Crumb
{
    public string DisplayText { get; set; }

    public string Route { get; set; }
}
