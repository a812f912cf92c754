/*
 * Converts a list of basket add-on requests into add-on product info objects by copying each field
 * across, with AsksForStartDate becoming IsFixedStartDate.
 */
using System.Collections.Generic;
using System.Linq;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

namespace Evberel.Ecommerce.Client.Extensions
{
    public static class GenericRequestExtensions
    {
        public static List<AddonProductInfo> ToAddonProductInfo(this List<GenericAddonRequest> genericAddonRequests)
        {
            // The result keeps the input's order and length, so an empty list gives an empty list,
            // and a null list makes Select throw.
            return genericAddonRequests.Select(a => new AddonProductInfo
            {
                Id = a.Id,
                Type = a.Type,
                Quantity = a.Quantity,
                Response = a.Response,
                PaymentPlanId = a.PaymentPlanId,
                IsFixedStartDate = a.AsksForStartDate,
                FixedStartDate = a.FixedStartDate,
                RentalPackageId = a.RentalPackageId
            }).ToList();
        }
    }
}
