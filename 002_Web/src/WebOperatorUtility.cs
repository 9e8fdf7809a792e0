/// <summary>
/// Holds key path strings; KeyPath is assignable, the other two are constants.
/// </summary>
class WebOperatorUtility
{
    internal static string KeyPath = "Assets/AssetBundleSources/Key/";
    internal const string OwlKeyPath = "Key/OwlKey";
    internal const string VulcanKeyPath = "Key/VulcanKey";
}
