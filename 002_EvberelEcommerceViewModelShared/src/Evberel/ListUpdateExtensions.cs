using System;
using System.Collections.Generic;

namespace Evberel;

public static class ListUpdateExtensions
{
    /// <summary>
    /// Replaces the first item matching the predicate with the given item, or appends the item
    /// when nothing matches. The list is changed in place.
    /// </summary>
    public static void AddOrUpdateByPredicate<T>(this List<T> list, T item, Predicate<T> predicate)
    {
        ArgumentNullException.ThrowIfNull(list);
        ArgumentNullException.ThrowIfNull(predicate);

        var index = list.FindIndex(predicate);
        if (index >= 0)
        {
            list[index] = item;
        }
        else
        {
            list.Add(item);
        }
    }
}
