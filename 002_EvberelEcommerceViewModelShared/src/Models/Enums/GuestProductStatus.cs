/*
 * Three guest product states, valued Active 0, Inactive 1 and Transferred 2.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums;

public enum GuestProductStatus
{
    Active,
    Inactive,
    Transferred
}
