/// <summary>
/// String keys, each wrapped in double underscores, naming a battle result, a multi-treasure-box
/// dialog result, completion and unlock count, and extra telemetry data for shop, blacksmith and
/// enhance actions.
/// </summary>
public static class MapActionLocalKeyword
{
	public const string battleResult_ = "__battle_result__";
	public const string multiTreasureBoxDialogResultId_  = "__multiTreasureBoxDialogResult__";
	public const string multiTreasureBoxCompleteId_  = "__multiTreasureBoxComplete__";
	public const string multiTreasureBoxUnlockNumId_ = "__multiTreasureBoxUnlockNum__";
	public const string shopTelemetryAdditionalData_ = "__shopTelemAddData__";
	public const string blacksmithTelemetryAdditionalData_ = "__smithTelemAddData__";
	public const string enhanceTelemetryAdditionalData_ = "__enhTelemAddData__";
}
