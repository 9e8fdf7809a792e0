/// <summary>
/// 文字列の補助
/// </summary>
public static class MyExtensionMethods
{
    /// <summary>
    /// The index of the first value in source, or -1 when it is not there.
    /// </summary>
    public static int FindIndex(string source, char value)
    {
        return source.IndexOf(value);
    }
}
