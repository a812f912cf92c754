/*
 * Twelve profile fields that can be marked required, valued FirstName 0 through Street 11 by
 * declaration order.
 */
namespace Evberel.Ecommerce.ViewModel.Shared.Models.Enums
{
    public enum MandatoryField
    {
        FirstName,
        LastName,
        ContactEmail,
        PhoneNumber,
        DateOfBirth,
        Gender,
        PromotionalOffersOptIn,
        PostCode,
        City,
        Country,
        State,
        Street
    }
}
