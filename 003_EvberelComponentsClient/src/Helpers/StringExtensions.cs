namespace Evberel.Components.Client.Helpers;

public static class StringExtensions
{
    /// <summary>
    /// Removes the hashtag symbol from the color string.
    /// </summary>
    /// <param name="input"> Hex color string </param>
    public static string RemoveHashSymbol(this string input)
    {
        // Null and empty come back unchanged.
        if (string.IsNullOrEmpty(input))
            return input;

        // Every '#' is removed, wherever it appears, not just a leading one.
        return input.Replace("#", string.Empty);

    }
    /// <summary>
    /// Converts the string to title case
    /// </summary>
    /// <param name="input">String to convert</param>
    public static string ToTileCase(this string input)
    {
        // Unlike RemoveHashSymbol, a null input here returns an empty string.
        if (string.IsNullOrEmpty(input))
            return string.Empty;

        var result = new System.Text.StringBuilder();
        var capitalizeNext = true;

        foreach (var c in input)
        {
            // Whitespace and punctuation are kept, and the next letter is capitalised, so
            // "o'neil-smith" becomes "O'Neil-Smith".
            if (char.IsWhiteSpace(c) || char.IsPunctuation(c))
            {
                capitalizeNext = true;
                result.Append(c);
            }
            else if (capitalizeNext)
            {
                // ToUpper and ToLower follow the current culture, so output may differ between
                // cultures.
                result.Append(char.ToUpper(c));
                capitalizeNext = false;
            }
            else
            {
                result.Append(char.ToLower(c));
            }
        }

        return result.ToString();
    }
}
