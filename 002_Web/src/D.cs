using UnityEngine;

/// <summary>
/// Short debug log calls.
/// </summary>
public static class D
{
    public static void Error(string format, params object[] args)
    {
        Debug.LogError(string.Format(format, args));
    }
}
