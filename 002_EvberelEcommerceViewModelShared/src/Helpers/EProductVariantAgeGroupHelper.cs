/*
 * Matches and describes product variants by age. It gathers age-group rule sets from a variant,
 * its component products and its sub-variants, and passes them to inherited AgeGroupHelper
 * routines. The rules those routines return are then rendered as optionally localized age text.
 * Ages are turned into text by GetAgeDescriptionFromAgeInMonths, and all members are static.
 */
using Microsoft.Extensions.Localization;
using Evberel.Core;
using Evberel.CoreBusinessModule.Services.Shared.Helpers;
using Evberel.CoreBusinessModule.Services.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;

namespace Evberel.Ecommerce.ViewModel.Shared.Helpers;

public class EProductVariantAgeGroupHelper:AgeGroupHelper
{
    /// <summary>
    /// These templates double as localization keys: with a localizer they are looked up, and
    /// without one they are filled by string.Format.
    /// </summary>
    public const string AGE_BETWEEN_LOCALIZATION_TEMPLATE = "{0} to {1}";
    public const string AGE_FROM_LOCALIZATION_TEMPLATE = "{0}+";
    public const string AGE_UPTO_LOCALIZATION_TEMPLATE = "up to {0}";

    public static bool DoesGuestMatchVariantAgeGroups(SimpleGuestProfile guest,EProductVariantResponse variant)
    {
        var guestAgeGroupRules = guest.AgeGroupRules;
        // Component products' rule sets come first, and the collection initializer appends the
        // variant's own set. Unlike GetVariantAgeGroupRuleSets, this keeps null entries and empty
        // sets and leaves out sub-variants.
        var variantAgeGroupSet = 
            new List<IEnumerable<IAgeGroupRule>>( 
                variant.ComponentProducts.Select(x=>x.AgeGroupRules) 
            ) 
            {variant.AgeGroupRules};
            
        return DoGuestAgeGroupsMatchVariantAgeGroupSets(guestAgeGroupRules, variantAgeGroupSet);
    }
    
    public static IEnumerable<IEnumerable<IAgeGroupRule>> GetVariantAgeGroupRuleSets(EProductVariantResponse variant)
    {
        // Sets are added in this order: the variant, then each component product, then each
        // sub-variant. Empty sets, and null component or sub-variant sets, are skipped, and null
        // rules are dropped.
        var result = new List<List<AgeGroupRuleInfo>>();
        if (variant.AgeGroupRules.Any())
        {
            var variantAgeGroupRules =
                variant.AgeGroupRules.Where(r => r != null)
                    .ToList();
            result.Add(variantAgeGroupRules);
        }
        foreach (var componentProduct in variant.ComponentProducts)
        {
            if (componentProduct.AgeGroupRules!=null && componentProduct.AgeGroupRules.Any())
            {
                var componentProductAgeGroupRules = componentProduct.AgeGroupRules.Where(r => r != null).ToList();
                result.Add(componentProductAgeGroupRules);
            }
        }

        foreach (var subVariantInfo in variant.EProductSubVariantInfos)
        {
            if (subVariantInfo.AgeGroupRules!=null && subVariantInfo.AgeGroupRules.Any())
            {
                var subVariantProductAgeGroupRules=subVariantInfo.AgeGroupRules.Where(r => r != null).ToList();
                result.Add(subVariantProductAgeGroupRules);
            }
        }
        return result;
    }

    public static IEnumerable<IAgeGroupRule> GetCommonAgeGroupRulesFromVariantAgeGroupRuleSets(
        EProductVariantResponse variant)
    {
        return GetCommonAgeGroupRulesFromVariantAgeGroupRuleSets(GetVariantAgeGroupRuleSets(variant));
    }

    public static string? GetVariantAgeGroupRulesDescription(EProductVariantResponse variant, IStringLocalizer? localizer = null)
    {
        // Calls the localizer's indexer with the ages as arguments when a localizer is given,
        // otherwise formats the template directly.
        string localize(string str, string[] ages) => localizer != null ?  localizer[str, ages] : string.Format(str, ages);
        var result = new List<string>();
        var commonAgeGroupRulesFromVariantAgeGroupRuleSets = GetCommonAgeGroupRulesFromVariantAgeGroupRuleSets(variant);
        if (!commonAgeGroupRulesFromVariantAgeGroupRuleSets.Any())
        {
            return null;
        }
        
        foreach (var ar in commonAgeGroupRulesFromVariantAgeGroupRuleSets)
        {
            string s;
            // Example: a minimum of 24 and a maximum of 71 months give "2" and "5", since 71
            // months is 5 years 11 months and matches the 11 passed in. Without a localizer the
            // text reads "Age 2 to 5".
            if (ar is { MinimumAgeInMonths: { } minimumAgeInMonths, MaximumAgeInMonths: { } maximumAgeInMonths })
            {
                s = localize(AGE_BETWEEN_LOCALIZATION_TEMPLATE, new string[]
                {GetAgeDescriptionFromAgeInMonths(minimumAgeInMonths),GetAgeDescriptionFromAgeInMonths(maximumAgeInMonths,11)});
            }
            else switch (ar?.MinimumAgeInMonths)
            {
                case { } minAge:
                    s= localize(AGE_FROM_LOCALIZATION_TEMPLATE, new string[]
                        { GetAgeDescriptionFromAgeInMonths(minAge,11) });
                    break;
                default:
                {
                    if (ar is { MaximumAgeInMonths: { } maxAge })
                    {
                        s= localize(AGE_UPTO_LOCALIZATION_TEMPLATE, new string[]
                            { GetAgeDescriptionFromAgeInMonths(maxAge) });
                    }
                    else
                    {
                        // A null rule, or one with neither bound, adds an empty entry to the
                        // joined list.
                        s = string.Empty;
                    }

                    break;
                }
            }

            result.Add(s);
        }
        return $"{localize("Age",Array.Empty<string>())} {string.Join(", ", result)}";
    }

    /// <summary>
    /// Splits months into years and a remainder. When the remainder equals roundUpIfAboveMonths,
    /// only the years are returned: 71 with 11 gives "5", and 60 with the default 0 gives "5".
    /// Otherwise 5 gives "5m", 14 gives "1y2m", and 60 with 11 gives "5y". A null age counts as 0.
    /// </summary>
    public static string GetAgeDescriptionFromAgeInMonths(int? ageInMonths = 0, int roundUpIfAboveMonths = 0)
    {
        int months = ageInMonths??0;
        var years = months / 12;
        var remainingMonths = months % 12;
        if (remainingMonths == roundUpIfAboveMonths)
        {
            return $"{years}";
        }
        if (years == 0) return $"{remainingMonths}m";
        if (remainingMonths == 0) return $"{years}y";
        return $"{years}y{remainingMonths}m";
    }
}
