/*
 * Implements IAgeGroupRule with an id and optional minimum and maximum ages in months.
 */
namespace Evberel.CoreBusinessModule.Services.Shared.Models;

public class AgeGroupRuleInfo : IAgeGroupRule
{
    public int Id { get; set; }
    public int? MinimumAgeInMonths { get; set; }
    public int? MaximumAgeInMonths { get; set; }
}
