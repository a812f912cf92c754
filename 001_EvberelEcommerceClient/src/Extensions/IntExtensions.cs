using System.Globalization;

namespace Evberel.Ecommerce.Client.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// Groups the digits in thousands with commas whatever the culture, e.g. 1234567 gives
        /// "1,234,567" for the statistics pages.
        /// </summary>
        public static string FormatWithCommas(this int value) => value.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
