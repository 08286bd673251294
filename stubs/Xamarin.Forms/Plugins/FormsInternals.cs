// Stand-in for Xamarin.Forms.Internals (Xamarin.Forms.Core): the IndexOf(predicate) extension.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Internals
{
    public static class EnumerableExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
        {
            int i = 0;
            foreach (var item in enumerable)
            {
                if (predicate(item)) return i;
                i++;
            }
            return -1;
        }
    }
}
