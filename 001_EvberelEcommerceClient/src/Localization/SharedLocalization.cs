namespace Evberel.Ecommerce.Client.Localization;

/// <summary>
/// Resource marker for the texts that several components share, used as
/// IStringLocalizer&lt;SharedLocalization&gt;. With no resource file for the culture, the
/// localizer returns the key, which is the English text.
/// </summary>
public class SharedLocalization
{
}
