/// <summary>
/// String helpers callable as extensions: "{0}".Formats(x), name.IsNullOrEmpty().
/// </summary>
public static class StringExtensions
{
    public static string Formats(this string format, params object[] args) {
        return string.Format(format, args);
    }

    public static bool IsNullOrEmpty(this string self) {
        return string.IsNullOrEmpty(self);
    }
}
