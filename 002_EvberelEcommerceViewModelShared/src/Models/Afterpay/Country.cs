/*
 * Describes a country with an id, a name, and the Code2 and Code3 codes. Each string starts empty
 * instead of null.
 */
using System.Text.Json.Serialization;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Afterpay;

public class Country
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Code2 { get; set; } = string.Empty;

    public string Code3 { get; set; } = string.Empty;
}
