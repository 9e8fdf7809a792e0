/*
 * Extension methods for null-tolerant wrappers, index searches, max/min selection, random picks
 * and in-place sorting. Many build on SelfOrEmpty. The max/min helpers find an index with
 * FindMaxIndex or FindMinIndex, then walk the sequence again with ElementAt, so the sequence must
 * yield the same elements each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sequence helpers. Most take a null sequence as an empty one.
/// </summary>
public static class IEnumerableEx {
    /// <summary>
    /// Wraps one value, null included, as a one-element sequence; nothing runs until it is
    /// enumerated.
    /// </summary>
    public static IEnumerable<T> AsEnumerable<T>(T self) {
        yield return self;
    }

    public static IEnumerable<T> Concat<T>(params IEnumerable<T>[] sources) {
        // A null array or a null source adds nothing: Concat(a, null, b) yields a's elements, then
        // b's.
        return sources.SelfOrEmpty().SelectMany(s => s.SelfOrEmpty());
    }

    public static IEnumerable<T> SelfOrEmpty<T>(this IEnumerable<T> self) {
        return self ?? Enumerable.Empty<T>();
    }

    public static IEnumerable<T> WhereOrEmpty<T>(this IEnumerable<T> self, Func<T, bool> predicate) {
        return self.SelfOrEmpty().Where(predicate);
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> self) {
        // Any() stops at the first element, so a long sequence is not walked in full.
        return self == null || !self.Any();
    }

    public static bool HasAny<T>(this IEnumerable<T> self) {
        return !self.IsNullOrEmpty();
    }

    public static int CountOrDefault<T>(this IEnumerable<T> self) {
        return self == null ? 0 : self.Count();
    }

    public static string ToJoinedString<T>(this IEnumerable<T> self, string separator = "") {
        // string.Join calls ToString on each element, and null elements become empty strings.
        return string.Join(separator, self.SelfOrEmpty());
    }

    /// <summary>
    /// Groups the values by key: each key maps to the list of values of its elements, in order.
    /// </summary>
    public static Dictionary<TKey, List<TValue>> Merge2Dictionary<T, TKey, TValue>(this IEnumerable<T> self, Func<T, TKey> keySelector, Func<T, TValue> valueSelector) {
        return self.Merge2Dict(keySelector, valueSelector, (k, v) => true);
    }

    /// <summary>
    /// Merge2Dictionary that keeps only the entries the predicate accepts.
    /// </summary>
    public static Dictionary<TKey, List<TValue>> Merge2Dict<T, TKey, TValue>(this IEnumerable<T> self, Func<T, TKey> keySelector, Func<T, TValue> valueSelector, Func<TKey, TValue, bool> predicate) {
        var ret = new Dictionary<TKey, List<TValue>>();
        foreach (var x in self.SelfOrEmpty()) {
            var key = keySelector(x);
            var value = valueSelector(x);
            // Only accepted pairs touch the dictionary, so a key whose values are all rejected
            // gets no entry; e.g. (a,1),(b,2),(a,3) with every pair accepted give a: [1,3], b:
            // [2].
            if (predicate(key, value)) ret.GetValueOrNew(key, () => new List<TValue>()).Add(value);
        }
        return ret;
    }

    public static int FindIndex<T>(this IEnumerable<T> self, Func<T, bool> predicate) {
        int i = 0;
        foreach (var x in self.SelfOrEmpty()) {
            // i counts every element visited, so it is the position in the whole sequence; -1
            // below means no match.
            if (predicate(x)) return i;
            i++;
        }
        return -1;
    }

    public static int FindIndex<T>(this IEnumerable<T> self, T value) {
        return self.FindIndex(x => EqualityComparer<T>.Default.Equals(x, value));
    }

    public static IEnumerable<int> FindAllIndex<T>(this IEnumerable<T> self, Func<T, bool> predicate) {
        // Maps each element to its index or -1, then drops the -1s: for [3,8,5,8] with x == 8 this
        // yields 1 and 3.
        return self.SelfOrEmpty().Select((x, i) => predicate(x) ? i : -1).Where(i => i >= 0);
    }

    /// <summary>
    /// Index of the first element with the largest key; -1 when empty.
    /// </summary>
    public static int FindMaxIndex<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        int ret = -1, i = 0;
        U max = default(U);
        foreach (var x in self.SelfOrEmpty()) {
            var key = selector(x);
            // ret < 0 takes the first element whatever its key, and the strict > keeps the
            // earliest of equal keys, e.g. keys [2,7,7] give 1.
            if (ret < 0 || Comparer<U>.Default.Compare(key, max) > 0) {
                ret = i;
                max = key;
            }
            i++;
        }
        return ret;
    }

    public static int FindMinIndex<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        int ret = -1, i = 0;
        U min = default(U);
        foreach (var x in self.SelfOrEmpty()) {
            var key = selector(x);
            if (ret < 0 || Comparer<U>.Default.Compare(key, min) < 0) {
                ret = i;
                min = key;
            }
            i++;
        }
        return ret;
    }

    public static T FindMaxOrDefault<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        var index = self.FindMaxIndex(selector);
        // default(T) for an empty or null sequence; otherwise the element is fetched by walking
        // the sequence again.
        return index < 0 ? default(T) : self.ElementAt(index);
    }

    public static T FindMin<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        return self.ElementAt(self.FindMinIndex(selector));
    }

    /// <summary>
    /// Every element that shares the largest key.
    /// </summary>
    public static List<T> FindMaxAll<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        var index = self.FindMaxIndex(selector);
        if (index < 0) return new List<T>();
        var max = selector(self.ElementAt(index));
        // Keeps, in order, every element whose key equals the maximum: keys [2,7,1,7] return both
        // elements with key 7.
        return self.Where(x => Comparer<U>.Default.Compare(selector(x), max) == 0).ToList();
    }

    public static List<T> FindMinAll<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        var index = self.FindMinIndex(selector);
        if (index < 0) return new List<T>();
        var min = selector(self.ElementAt(index));
        return self.Where(x => Comparer<U>.Default.Compare(selector(x), min) == 0).ToList();
    }

    public static U MaxOrDefault<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        // Enumerable.Max throws on an empty sequence of non-nullable keys; this returns default(U)
        // instead.
        return self.IsNullOrEmpty() ? default(U) : self.Max(selector);
    }

    public static U MinOrDefault<T, U>(this IEnumerable<T> self, Func<T, U> selector) {
        return self.IsNullOrEmpty() ? default(U) : self.Min(selector);
    }

    public static IEnumerable<T> TakeOrDefault<T>(this IEnumerable<T> self, int count) {
        var list = self.SelfOrEmpty().Take(count).ToList();
        // Pads with default(T) up to count: [a] with count 3 gives a, default, default; a longer
        // input is cut to count.
        return list.Concat(Enumerable.Repeat(default(T), count - list.Count));
    }

    public static T Random<T>(this IEnumerable<T> self) {
        var list = self as IList<T> ?? self.ToList();
        return list[RandomUtility.Range(0, list.Count)];
    }

    public static T Random<T>(this IEnumerable<T> self, XorShift random) {
        var list = self as IList<T> ?? self.ToList();
        return list[random.Range(0, list.Count)];
    }

    public static T RandomOrDefault<T>(this IEnumerable<T> self) {
        return self.IsNullOrEmpty() ? default(T) : self.Random();
    }

    public static T RandomOrDefault<T>(this IEnumerable<T> self, XorShift random) {
        return self.IsNullOrEmpty() ? default(T) : self.Random(random);
    }

    public static T GetRandom<T>(this T[] self) {
        return self.Random();
    }

    /// <summary>
    /// Sorts in place by the first key, then the second; equal elements keep their order.
    /// </summary>
    public static void Sort2<T, U1, U2>(this List<T> self, Func<T, U1> key1, Func<T, U2> key2) {
        // OrderBy and ThenBy are stable sorts. The sorted copy is built before Clear because self
        // is the source being read.
        var sorted = self.OrderBy(key1).ThenBy(key2).ToList();
        self.Clear();
        self.AddRange(sorted);
    }

    public static void ToDictionary<T, TKey, TValue, TDictionary>(this IEnumerable<T> self, Func<T, TKey> keySelector, Func<T, TValue> valueSelector, out TDictionary dictionary) where TDictionary : IDictionary<TKey, TValue>, new() {
        dictionary = new TDictionary();
        // Uses Add, so with a Dictionary a repeated key throws instead of overwriting.
        foreach (var item in self) dictionary.Add(keySelector(item), valueSelector(item));
    }

    public static LinkedListNode<T> AtNode<T>(this LinkedList<T> self, int index) {
        var node = self.First;
        // Walks from First: an index past the end, or an empty list, gives null, and a negative
        // index gives First.
        for (int i = 0; i < index && node != null; i++) node = node.Next;
        return node;
    }
}
