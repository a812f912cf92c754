/*
 * Gives Response<VouchersInfo> a concrete, non-generic type name.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models;

public class VouchersResponse : Response<VouchersInfo>
{
}
