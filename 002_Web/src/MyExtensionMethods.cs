public static class MyExtensionMethods
{
    /// <summary>
    /// The index of the first c in self, or -1.
    /// </summary>
    public static int FindIndex(this string self, char c)
    {
        return self.IndexOf(c);
    }
}
