using Evberel.CoreBusinessModule.Services.Shared.Models;

namespace Evberel.CoreBusinessModule.Services.Shared.Helpers;

/// <summary>
/// Age-group matching. A guest's rules are the age groups the guest belongs to; each product rule
/// set (one per variant, component product, sub-variant or core product) lists the age groups it
/// accepts. Rules are told apart by Id.
/// </summary>
public class AgeGroupHelper
{
    /// <summary>
    /// True when, for every set that holds at least one rule, the guest has a rule with the same Id
    /// as one of that set's rules. A null or empty set (and null rules) restricts nothing, so with
    /// no restricting sets every guest matches; a guest with no rules fails any restricting set.
    /// </summary>
    public static bool DoGuestAgeGroupsMatchVariantAgeGroupSets(IEnumerable<IAgeGroupRule> guestAgeGroupRules, IEnumerable<IEnumerable<IAgeGroupRule>> variantAgeGroupSets)
    {
        var guestRuleIds = (guestAgeGroupRules ?? Enumerable.Empty<IAgeGroupRule>())
            .Where(r => r != null)
            .Select(r => r.Id)
            .ToHashSet();

        return RestrictingSets(variantAgeGroupSets).All(set => set.Any(r => guestRuleIds.Contains(r.Id)));
    }

    /// <summary>
    /// The rules whose Id appears in every set that holds rules: those of the first such set, in its
    /// order, each Id once. Null or empty sets are skipped as in the match above, so a guest in any
    /// returned rule matches all sets. Empty when no set holds rules or the sets share no Id.
    /// </summary>
    public static IEnumerable<IAgeGroupRule> GetCommonAgeGroupRulesFromVariantAgeGroupRuleSets(IEnumerable<IEnumerable<IAgeGroupRule>> variantAgeGroupRuleSets)
    {
        var sets = RestrictingSets(variantAgeGroupRuleSets);
        if (sets.Count == 0)
        {
            return new List<IAgeGroupRule>();
        }

        return sets[0]
            .Where(rule => sets.Skip(1).All(set => set.Any(r => r.Id == rule.Id)))
            .DistinctBy(rule => rule.Id)
            .ToList();
    }

    private static List<List<IAgeGroupRule>> RestrictingSets(IEnumerable<IEnumerable<IAgeGroupRule>> sets)
    {
        return (sets ?? Enumerable.Empty<IEnumerable<IAgeGroupRule>>())
            .Select(set => set?.Where(r => r != null).ToList())
            .Where(set => set is { Count: > 0 })
            .ToList();
    }
}
