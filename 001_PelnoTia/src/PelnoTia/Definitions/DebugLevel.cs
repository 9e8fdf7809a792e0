namespace PelnoTia.Definitions
{
/// <summary> Level of Debugging output. </summary>
public enum DebugLevel : byte
{
    /// <summary> Debugging off. Only Errors Logged. </summary>
    OFF = 0,
    /// <summary> Debugging on.</summary>
    ERROR = 1,
    /// <summary> Debugging on.</summary>
    WARNING = 2,
    /// <summary> Debugging on.</summary>
    INFO = 3,
    /// <summary> Debugging on.</summary>
    ALL = 4
}
}
