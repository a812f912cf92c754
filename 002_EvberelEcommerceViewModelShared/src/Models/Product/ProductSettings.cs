/*
 * A single switch saying whether an add-on needs the same fixed start date as its parent product.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Product;

public class ProductSettings
{
    public bool AddonProductRequiresSameFixedStartDateAsParentProduct { get; set; }
}
