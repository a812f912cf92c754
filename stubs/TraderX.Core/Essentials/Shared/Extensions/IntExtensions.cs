// Stand-in for the maker's framework (TraderX.Core): number formatting helpers.
using System.Globalization;

namespace TraderX.Core.Essentials.Shared.Extensions;

public static class IntExtensions
{
    /// <summary>
    /// Groups the digits in thousands, e.g. 12345 gives "12,345".
    /// </summary>
    public static string FormatWithCommas(this int value) => value.ToString("#,0", CultureInfo.InvariantCulture);
}
