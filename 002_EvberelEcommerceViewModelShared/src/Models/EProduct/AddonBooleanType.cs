namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

/// <summary>
/// The two answers of a yes/no add-on.
/// </summary>
public class AddonBooleanType
{
    public AddonBooleanOption True { get; set; } = new();
    public AddonBooleanOption False { get; set; } = new();
}
