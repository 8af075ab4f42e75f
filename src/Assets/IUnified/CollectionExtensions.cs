/*
 * Adds two list helpers: a linear search that returns the first index whose element matches a
 * predicate, and a conversion that wraps each interface reference in a new container by assigning
 * its Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.IUnified
{
    public static class CollectionExtensions
    {
        public static int FirstIndexWhere<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }

            // Returns -1 when nothing matches, which includes an empty list.
            return -1;
        }

        public static List<TContainer> ToContainerList<TContainer, TInterface>(this IEnumerable<TInterface> interfaces)
            where TContainer : global::IUnifiedContainer<TInterface>, new()
            where TInterface : class
        {
            // A null source gives null, not an empty list.
            if (interfaces == null) return null;

            return interfaces.Select(i => new TContainer { Result = i }).ToList();
        }
    }
}
