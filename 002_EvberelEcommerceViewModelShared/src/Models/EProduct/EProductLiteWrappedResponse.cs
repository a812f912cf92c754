/*
 * Gives Response<List<EProductLiteResponse>> a concrete, non-generic type name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class EProductLiteWrappedResponse : Response<List<EProductLiteResponse>>
{
}
