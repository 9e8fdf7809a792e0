using System.Reflection;

/// <summary>
/// オブジェクトのコピー
/// </summary>
public static class Copy
{
    /// <summary>
    /// Copies every instance field of source, public or private and those of its base classes,
    /// into destination; referenced objects are shared, not copied.
    /// </summary>
    public static void Shallow<T>(T source, T destination)
    {
        for (var type = typeof(T); type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(destination, field.GetValue(source));
            }
        }
    }
}
