/*
 * An add-on option shown by a label, with a flag for whether it starts selected.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class AddonBooleanOption
{
    public string Label { get; set; }
    public bool IsDefault { get; set; }
}
