using System;
using System.Collections.Generic;
using System.Linq;

namespace NorneRel
{
    public static class EnumerableEx
    {
        /// <summary>
        /// Selects over count numbers from start: Range(1, 3, f) gives f(1), f(2), f(3).
        /// </summary>
        public static IEnumerable<T> Range<T>(int start, int count, Func<int, T> selector)
        {
            return Enumerable.Range(start, count).Select(selector);
        }

        /// <summary>
        /// count fresh objects from the factory, unlike Enumerable.Repeat, which repeats one.
        /// </summary>
        public static IEnumerable<T> DeepRepeat<T>(Func<T> factory, int count)
        {
            return Enumerable.Range(0, count).Select(_ => factory());
        }
    }
}
