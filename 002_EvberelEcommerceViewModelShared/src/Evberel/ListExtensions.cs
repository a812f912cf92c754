using System.Collections.Generic;
using System.Linq;

namespace Evberel;

public static class ListExtensions
{
	/// <summary>
	/// Smart list joiner: joins the last item with the last separator
	/// </summary>
	/// <param name="list">IEnumerable list of strings</param>
	/// <param name="separator">Comma</param>
	/// <param name="lastSeparator">And</param>
	/// <returns></returns>
	public static string SmartJoin(this IEnumerable<string> list, string separator = ",", string lastSeparator = "and")
	{
		// Null or empty input gives an empty string.
		if (list == null || !list.Any())
		{
			return string.Empty;
		}

		if (list.Count() == 1)
		{
			return list.First();
		}

		if (list.Count() == 2)
		{
			// Two items are joined only by the last separator, with no comma, e.g. "a and b".
			return $"{list.First()} {lastSeparator} {list.Last()}";
		}

		var joined = string.Empty;
		// Three or more items give "a, b and c": the separator has no leading space but is
		// followed by one.
		for (int i = 0; i < list.Count(); i++)
		{
			if (i == 0)
			{
				joined += list.ElementAt(i);
			}
			else if (i == list.Count() - 1)
			{
				joined = joined + " " + lastSeparator + " " + list.ElementAt(i);
			}
			else
			{
				joined = joined + separator + " " + list.ElementAt(i);
			}
		}

		return joined;
	}
}
