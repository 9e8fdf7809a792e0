/// <summary>
/// Battle voice layers with fixed values five and six, not starting at zero.
/// </summary>
public enum BattleVoiceLayer
{
	BossStart = 5,
	Dead = 6,
}
