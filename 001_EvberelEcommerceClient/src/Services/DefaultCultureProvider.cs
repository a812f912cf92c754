using System.Globalization;
using TraderX.Core.Essentials.Shared.Services;

namespace Evberel.Ecommerce.Client.Services;

/// <summary>
/// Formats money in the culture that Program.SetCulture chose at start-up, e.g. 12.5 gives
/// "$12.50" for en-US and "12,50 €" for fr-FR.
/// </summary>
public class DefaultCultureProvider : ICultureProvider
{
    public string FormatCurrency(decimal amount) => amount.ToString("C", CultureInfo.CurrentCulture);
}
