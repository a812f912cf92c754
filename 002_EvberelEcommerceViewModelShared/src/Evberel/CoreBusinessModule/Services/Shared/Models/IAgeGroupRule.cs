namespace Evberel.CoreBusinessModule.Services.Shared.Models;

/// <summary>
/// An age group; bounds are in months and either may be null (open-ended).
/// </summary>
public interface IAgeGroupRule
{
    int Id { get; }
    int? MinimumAgeInMonths { get; }
    int? MaximumAgeInMonths { get; }
}
