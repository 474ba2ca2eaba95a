// Replaces the LinqTools library that Compression.cs imports: the two extension methods it calls,
// handed on to System.Linq.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqTools
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return Enumerable.OrderBy(source, keySelector);
        }

        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            return Enumerable.ToList(source);
        }
    }
}
