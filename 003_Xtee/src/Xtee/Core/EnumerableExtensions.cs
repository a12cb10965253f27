/*
 * Adds small LINQ-style helpers. Each runs an action per item. WhereNotNull drops null references.
 * Select, FirstOrDefault and First work on non-generic IEnumerable by casting every item to
 * TSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xtee.Core
{
    internal static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (T item in collection)
            {
                action(item);
            }
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> collection) where T : class
        {
            return collection.Where(x => x != null);
        }

        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable source, Func<TSource, TResult> selector)
        {
            foreach (object item in source)
            {
                // The cast runs lazily, as each item is enumerated, and throws
                // InvalidCastException for an item of another type.
                yield return selector((TSource) item);
            }
        }

        public static TSource FirstOrDefault<TSource>(this IEnumerable source, Func<TSource, Boolean> predicate)
        {
            foreach (object item in source)
            {
                // Items are cast before the predicate sees them, so a mismatched item throws even
                // if it would not have matched.
                TSource candidate = (TSource) item;
                if (predicate(candidate))
                {
                    return candidate;
                }
            }

            return default(TSource);
        }

        public static TSource First<TSource>(this IEnumerable source, Func<TSource, Boolean> predicate)
        {
            var result = source.FirstOrDefault(predicate);
            // A match that equals default(TSource) is treated as not found. A matching null, or 0
            // for an int, therefore throws as well.
            if (!Equals(result, default(TSource)))
            {
                return result;
            }

            throw new Exception(string.Format("Match not found in collection of type ({0}).", typeof(TSource).Name));
        }
    }
}
