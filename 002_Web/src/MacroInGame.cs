/// <summary>
/// String constants naming conditional-compilation symbols: TRUE holds a symbol Unity defines from
/// 5.3 onward, while FALSE and all six combined-condition constants hold the plain string "FALSE".
/// </summary>
public static class MacroInGame
{
	public const string TRUE                                = "UNITY_5_3_OR_NEWER";
	public const string FALSE                               = "FALSE";
	
	public const string TL_SHIPPING_AND_UNITY_EDITOR        = "FALSE";
	public const string TL_DEBUG_OR_UNITY_EDITOR            = "FALSE";
	public const string NOT_WEB_CONNECT_ENABLE              = "FALSE";
	public const string WEB_CONNECT_ENABLE_AND_TL_DEBUG     = "FALSE";
	public const string NOT_TL_DEBUG_AND_UNITY_EDITOR       = "FALSE";
	public const string UNITY_EDITOR_OR_UNITY_STANDALONE    = "FALSE";
}
