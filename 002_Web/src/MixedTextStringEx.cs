/// <summary>
/// Extension methods that treat a string as a key into MixedTextMasterData and return the stored
/// text, optionally formatted with arguments; a null key returns null.
/// </summary>
public static class MixedTextStringEx
{
    public static string ToMixed(this string self)
    {
        if (self == null) {
            return null;
        }

        return MixedTextMasterData.GetValue(self);
    }

    public static string ToMixed(this string self, params object[] args)
    {
        if (self == null) {
            return null;
        }

        return MixedTextMasterData.GetValue(self).Formats(args);
    }
}
