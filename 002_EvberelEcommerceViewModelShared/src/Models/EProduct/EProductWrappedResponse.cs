/*
 * Gives Response<EProductResponse> a concrete, non-generic type name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

public class EProductWrappedResponse : Response<EProductResponse>
{
}
