/*
 * Signing rights, valued MustSign 0, MaySign 1 and CannotSign 2, by declaration order.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Waivers
{
    public enum WaiverSigningPermission
    {
        MustSign,
        MaySign,
        CannotSign
    }
}
