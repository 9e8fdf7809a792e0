/*
 * Treats a null reference and an IsNull value both as invalid.
 */
using UnityEngine;

public static class SerializableDateTimeEx
{
    public static bool IsNullOrInvalid(this SerializableDateTime self)
    {
        return (self == null || self.IsNull);
    }
}
