using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evberel.Components.Client.Components.Helpers;

public static class EnumExtensions
{
    /// <summary>
    ///     Is used to give the enum a custom css value.
    /// </summary>
    /// <param name="val">The enum instance</param>
    /// <returns>Css value string to use in class</returns>
    public static string ToCssString(this Enum val)
    {
        // The field lookup uses the value's name, so a combined or undefined value that matches no
        // declared member has no field to read.
        DescriptionAttribute[] attributes =
            (DescriptionAttribute[])val.GetType().GetField(val.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
        // A Description wins; otherwise PascalCase becomes kebab-case, for example Header1 ->
        // "header1" and SubHeading -> "sub-heading". The lookbehind stops a split before the first
        // letter.
        return attributes.Length > 0
            ? attributes[0].Description
            : string.Join("-", Regex.Split(val.ToString(), "(?<!^)(?=[A-Z])")).ToLower();
    }
    
    
    /// <summary>
    /// A power of two has an integral base-2 log, so 4 -&gt; 2 gives false and 6 -&gt; ~2.58 gives
    /// true. Zero gives negative infinity, whose remainder is NaN, and that returns true.
    /// </summary>
    public static bool HasMultipleFlags(this IConvertible enumValue)
    {
        return Math.Log(enumValue.ToInt32(CultureInfo.InvariantCulture.NumberFormat), 2) % 1 != 0;
    }
}
