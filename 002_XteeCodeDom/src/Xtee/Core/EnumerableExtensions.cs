/*
 * LINQ-style helpers: Each runs an action on every item, and WhereNotNull drops nulls. Select,
 * FirstOrDefault and First work on a non-generic IEnumerable by casting each item to TSource.
 */
namespace Xtee.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    internal static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (var x in collection)
            {
                action(x);
            }
        }

        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> collection) where T : class
        {
            return collection.Where(x => x != null);
        }

        /// <summary>
        /// Items are cast lazily as they are enumerated, so an item that is not a TSource throws
        /// InvalidCastException only when it is reached.
        /// </summary>
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable source, Func<TSource, TResult> selector)
        {
            foreach (var item in source)
            {
                yield return selector((TSource)item);
            }
        }

        /// <summary>
        /// Returns the first match or default(TSource). Each item is cast before the predicate
        /// runs, so an item of the wrong type throws.
        /// </summary>
        public static TSource FirstOrDefault<TSource>(this IEnumerable source, Func<TSource, bool> predicate)
        {
            foreach (var item in source)
            {
                var typedItem = (TSource) item;
                if (predicate(typedItem))
                    return typedItem;
            }

            return default(TSource);
        }

        public static TSource First<TSource>(this IEnumerable source, Func<TSource, bool> predicate)
        {
            var firstOrDefault = source.FirstOrDefault(predicate);
            // A match whose value is null counts as no match, and this method then throws.
            if (firstOrDefault != null)
                return firstOrDefault;

            throw new Exception(string.Format("Match not found in collection of type ({0}).", typeof(TSource).Name));
        }
    }
}
