using System;

/// <summary>
/// Marks a debug class; m_ShowDebugLog says whether it writes its debug log.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DEBUGAttribute : Attribute
{
    public bool m_ShowDebugLog = true;
}
