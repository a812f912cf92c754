using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// The amount box of a stored-value top-up, shown in the culture's currency format. The parent
/// owns the amount through TopUpAmount and TopUpAmountChanged.
/// </summary>
public partial class StoredValueInput
{
    [Parameter]
    public decimal TopUpAmount { get; set; }

    [Parameter]
    public EventCallback<decimal> TopUpAmountChanged { get; set; }

    /// <summary>
    /// Styles the box for a dark background.
    /// </summary>
    [Parameter]
    public bool DarkMode { get; set; }

    /// <summary>
    /// A top-up is never negative and is kept to whole cents, e.g. 12.345 becomes 12.35.
    /// </summary>
    private Task HandleTopUpAmountChanged(decimal amount)
    {
        var topUpAmount = Math.Round(Math.Max(0m, amount), 2, MidpointRounding.AwayFromZero);
        return TopUpAmountChanged.InvokeAsync(topUpAmount);
    }
}
