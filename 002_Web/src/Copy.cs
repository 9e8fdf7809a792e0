using System.Reflection;

/// <summary>
/// Copies objects field by field.
/// </summary>
public static class Copy
{
    /// <summary>
    /// Sets every instance field of dest, public or not, declared by T or its bases, to src's value.
    /// References are shared, not cloned.
    /// </summary>
    public static void Shallow<T>(T src, T dest)
    {
        for (var type = typeof(T); type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(dest, field.GetValue(src));
            }
        }
    }
}
