/*
 * Extension helpers that derive a variant's default date window from its own range or else from
 * its add-ons, plus a dictionary upsert.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

namespace Evberel.Ecommerce.Client.Pages.Shop
{
    public static class ProductHandlerHelper
    {
        public static DateTime GetInitialStartDate(this EProductVariantResponse variant)
        {
            // The variant's own start wins only when strictly after today; a start of today or
            // earlier falls through.
            if (variant.DateRangeStartDate != null && variant.DateRangeStartDate > DateTime.Today) return variant.DateRangeStartDate.Value;

            // Otherwise the earliest future add-on start is used, e.g. add-ons starting in 3 and
            // 10 days give the 3-day one.
            if (variant.EProductAddonInfos.Any(a => a.DateRangeStartDate > DateTime.Today))
                return variant.EProductAddonInfos
                              .Where(a => a.DateRangeStartDate > DateTime.Today)
                              .MinBy(a => a.DateRangeStartDate)?.DateRangeStartDate ?? DateTime.Today;

            return DateTime.Today;
        }

        public static DateTime GetEndDate(this EProductVariantResponse variant)
        {
            // Fallback is 6570 days (365 × 18) from today.
            var endDate = DateTime.Today + TimeSpan.FromDays(365 * 18);
            if (variant.DateRangeStartDate != null && variant.ValidityEndDate != null) return variant.ValidityEndDate.Value;
            // With add-ons, the end comes from the add-on starting soonest after now, else the
            // fallback.
            if (variant.EProductAddonInfos.Any())
                return variant.EProductAddonInfos
                              .Where(a => a.DateRangeStartDate > DateTime.Now)
                              .MinBy(a => a.DateRangeStartDate)?.ValidityEndDate ?? endDate;
            return endDate;
        }

        public static void AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
            where TKey : notnull
        {
            if (dictionary.ContainsKey(key))
                dictionary[key] = value;
            else
                dictionary.Add(key, value);
        }
    }
}
