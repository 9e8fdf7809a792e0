/*
 * Helpers that hand variadic arguments to a function as an array, or yield a value followed by
 * extra ones.
 */
using System;
using System.Collections.Generic;

public static class LinqEx {
    public static U Predicate<T, U>(Func<T[], U> predicate, params T[] args) {
        return predicate(args);
    }

	public static IEnumerable<T> AsEnumerable<T>(T self, params T[] additional) {
		yield return self;
		foreach(var a in additional) yield return a;
	}
}
