using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Typed helpers over System.Enum, also as string extensions: "Fire".Parse&lt;Element&gt;(), "Fire".IsDefined&lt;Element&gt;().
/// </summary>
public static class EnumEx
{
    public static IEnumerable<T> GetValues<T>() {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// The number of declared values.
    /// </summary>
    public static int ValueNum<T>() {
        return Enum.GetValues(typeof(T)).Length;
    }

    public static T Parse<T>(this string value, bool ignoreCase = false) {
        return (T)Enum.Parse(typeof(T), value, ignoreCase);
    }

    /// <summary>
    /// Returns seed when value names no member of T.
    /// </summary>
    public static T ParseOrSeed<T>(string value, T seed) {
        return value.IsDefined<T>() ? value.Parse<T>() : seed;
    }

    public static bool IsDefined<T>(this string value) {
        return value != null && Enum.IsDefined(typeof(T), value);
    }

    public static bool IsDefined<T>(int value) {
        return Enum.IsDefined(typeof(T), Enum.ToObject(typeof(T), value));
    }
}
