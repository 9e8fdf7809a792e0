/*
 * Null-conditional helpers. N runs a selector or action only on a non-null receiver and otherwise
 * falls back to default or a seed; N() alone returns true when the receiver is null.
 */
using System;


// null condition
public static class NullEx {
	public static U N<T, U>(this T self, Func<T, U> selector) where T : class {
        return self == null ? default(U) : selector(self);
    }
	public static void N<T>(this T self, Action<T> action) where T : class {
		if(self != null) action(self);
	}

    public static U N<T, U>(this T self, U seed, Func<T, U> selector) where T : class {
        return self == null ? seed : selector(self);
    }
  
    public static bool N<T>(this T self) where T : class {
        return self == null;
    }
}
