/*
 * In-place list helpers that remove, move, pop or pick elements, plus null-tolerant counts and
 * random shuffling. Loops that remove while walking advance the index only when nothing was
 * removed, because RemoveAt shifts later items down. The Safe variants clear the list when num
 * reaches its size, while the plain ones pass num straight to RemoveRange.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public static class ListEx {
    public static int RemoveAll<T>(this IList<T> self, Func<T, T, bool> compare) {
        if(self.IsNullOrEmpty()) return 0;
        int cnt = 0;
        // Keeps the first element of any group that compare calls equal, removes each later one,
        // and returns how many were removed. With ==, [1,2,1,1] becomes [1,2] and the result is 2.
        for(int i = 0; i < self.Count-1; i ++) {
            for(int j = i + 1; j < self.Count;) {
                if(compare(self[i], self[j])) {
                    self.RemoveAt(j);
                    cnt ++;
                } else {
                    j ++;
                }
            }
        }
        return cnt;
    }
    public static void RemoveAllWith<T>(this IList<T> self, Func<T, bool> predicate, Action<T> onBeforeRemove) {
        for(int i = 0; i < self.Count; ) {
            if(predicate(self[i])) {
                // The callback sees each element before it leaves the list.
                onBeforeRemove(self[i]);
                self.RemoveAt(i);
            } else {
                i ++;
            }
        }
    }

    public static void TransferAll<T>(this IList<T> self, Func<T, bool> predicate, IList<T> dest) {
        // Matching elements move to dest in their original order; the overload below converts each
        // one with selector first.
        RemoveAllWith(self, predicate, s=> {dest.Add(s);});
    }
    public static void TransferAll<T, U>(this IList<T> self, Func<T, bool> predicate, IList<U> dest, Func<T,U> selector) {
        RemoveAllWith(self, predicate, x=> {dest.Add(selector(x));});
    }

    public static void AddNotNull<T>(this IList<T> self, T elem) where T : class {
        if(elem != null) self.Add(elem);
    }
    
    public static void RemoveBackSafe<T>(this List<T> self, int num) {
        if(num <= 0) return;
        // A list of 3 with num 5 is simply emptied.
        if(self.Count <= num) {
            self.Clear();
            return;
        }
        self.RemoveBack(num);
    }
    public static void RemoveBack<T>(this List<T> self, int num) {
        self.RemoveRange(self.Count - num, num);
    }
    
    public static void RemoveFrontSafe<T>(this List<T> self, int num) {
        if(num <= 0) return;
        if(self.Count <= num) {
            self.Clear();
            return;
        }
        self.RemoveFront(num);
    }
    public static void RemoveFront<T>(this List<T> self, int num) {
        self.RemoveRange(0, num);
    }

    public static T PopFirst<T>(this List<T> self) {
        // Index 0 must exist, so an empty list throws.
        var ret = self[0];
        self.RemoveAt(0);
        return ret;
    }
    public static T PopLast<T>(this List<T> self) {
        var ret = self[self.Count-1];
        self.RemoveAt(self.Count-1);
        return ret;
    }
    public static T PopFirstMax<T,U>(this IList<T> self, Func<T,U> selector) {
        var idx = self.FindMaxIndex(selector);
        var ret = self[idx];
        self.RemoveAt(idx);
        return ret;
    }
    public static T PopFirstMin<T,U>(this IList<T> self, Func<T,U> selector) {
        var idx = self.FindMinIndex(selector);
        var ret = self[idx];
        self.RemoveAt(idx);
        return ret;
    }

    public static T GetElementAtOrEdge<T>(this IList<T> self, int index) {
        // Out-of-range indexes snap to the nearest end: with 3 items, 5 reads index 2 and -1 reads
        // index 0.
        return self[Mathf.Clamp(index, 0, self.Count - 1)];
    }
    public static T GetElementAtOrDefault<T>(this IList<T> self, int index) {
        if(self == null || index < 0 || index >= self.Count) return default(T);
        return self[index];
    }
    
    public static void Shuffle<T>(this IList<T> self) {
        var n = self.CountOrDefault();
        while (n > 1) {
            // Each step swaps the last unshuffled slot n-1 with a slot drawn by Range(0, n), then
            // shrinks n, in the Fisher–Yates pattern. A null list counts as 0 and is left alone.
            var k = RandomUtility.Range(0, n);
            var value = self[--n];
            self[n] = self[k];
            self[k] = value;
        }
    }
    public static void Shuffle<T>(this IList<T> self, XorShift rand) {
        var n = self.CountOrDefault();
        while(n > 1) {
            // Same walk, drawing from the supplied XorShift instead of RandomUtility.
            var k = rand.Range(0, n);
            var value = self[--n];
            self[n] = self[k];
            self[k] = value;
        }
    }

    public static bool In<T>(this IList<T> self, int index) {
        return index >= 0 && index < self.Count;
    }
    public static int CountOrDefault<T>(this IList<T> self) {
        return self == null ? 0 : self.Count;
    }
    public static int LengthOrDefault<T>(this T[] self) {
        return self == null ? 0 : self.Length;
    }

    public static void Fill<T>(this IList<T> self, T value) {
        var count = self.CountOrDefault();
        // A null list counts as 0, so nothing is written.
        for(int i = 0; i < count; i ++) {
            self[i] = value;
        }
    }

    public static List<T> Create<T>(IEnumerable<T> source) {
        return new List<T>(source);
    }
}
